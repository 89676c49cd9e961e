/*
 * Holds the button, icon and name text of one tool entry.
 */
using UnityEngine;
using UnityEngine.UI;
public class ToolItem : MonoBehaviour
{
    public Button btn;
    public Image icon;
    public Text nameText;
}
