/*
 * Fills a task detail row with its description and progress texts, and sets the icon sprite only
 * when an icon image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Holds references only.
/// </summary>
public class TaskDetailItem : MonoBehaviour
{
    public Text descText;
    public Text processText;
    public GameObject signOn;
    public GameObject signOff;
    public Image icon;

    public void Show(string desc, string process, Sprite sprite)
    {
        descText.text = desc;
        processText.text = process;
        if (icon != null)
        {
            icon.sprite = sprite;
        }
    }
}
