using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// View holder for one priced entry, with its fields assigned in the Inspector.
/// </summary>
public class MagazineItem : MonoBehaviour {
    /// <summary>
    /// 图片
    /// </summary>
 public Image icon;

    /// <summary>
    /// 按钮
    /// </summary>
    public Button btn;

    /// <summary>
    /// 金币值或钻石值
    /// </summary>
    public Text priceText;

    /// <summary>
    /// 名称
    /// </summary>
    public Text nameText;

    /// <summary>
    /// 数量
    /// </summary>
    public Text descText;
}
