/*
 * Holds public references for one dialogue entry's UI, including a Typewriter for the description.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueItem : MonoBehaviour
{
    public Image icon;
    public Text text_Name;
    public Text text_Desc;
    public Typewriter typeWriter_Desc;
    public Button btn;

    public GameObject nextObj;
}
