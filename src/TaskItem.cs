/*
 * Holds references for one task row: on and off states, reward text, a completed part and an
 * in-progress part with texts, icon and guide text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    public Text descOn;
    public Text descOff;
    public GameObject onObj;
    public GameObject OffObj;
    public Text addGoldText;

    

    public GameObject part_complete;
    public Text completeProcessText;
    public Text completeObjText;
    public Text completeDescText;

    public GameObject part_process;
    public Text processDestcText;
    public Text processText;
    public Image icon;
    public Text GuidText;



}
