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
    public Text processText;
    public Image processImg;
}
