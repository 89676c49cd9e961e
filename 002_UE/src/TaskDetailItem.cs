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
}
