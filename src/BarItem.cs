/*
 * Holds public references to one bar entry's button, objects and text, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarItem :MonoBehaviour
{
    public Button btn;

    public GameObject yes;
    public GameObject no;

    public GameObject icon;

    public Text conText;

    public BarBtnEffect bbEfect;
    public GameObject leaveObj;
}
