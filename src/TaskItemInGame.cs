using UnityEngine;
using UnityEngine.UI;

public class TaskItemInGame : MonoBehaviour
{
    /// <summary>
    /// Holds references only.
    /// </summary>
    public GameObject completeObj;
    public GameObject processObj;
    public Text decsText;
    public Text completetNumText;
    public GameObject completeIcon;
    public Text processNumText;
    /// <summary>
    /// The count the row shows, done or in progress.
    /// </summary>
    public Text processText { get { return completeObj.activeSelf ? completetNumText : processNumText; } }
    public Image processImg;
}
