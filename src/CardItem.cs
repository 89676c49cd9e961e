/*
 * Holds public references for one card's UI, including back and front transforms and two
 * UIImageProcess bars; it has no logic, so callers set them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardItem : MonoBehaviour
{
    public Transform back;
    public Transform front;
    public Image icon;
    public Text nameText;
    public Button btn;

    public GameObject anim;

    public GameObject framObj;
    public GameObject noFramObj;
    public Text nameText2;
    public Text numText2;
    public Text lvlText;
    public Text lockText;

    public UIImageProcess processGreen;
    public UIImageProcess processWihte;

    public GameObject lightObj;
    public Text processText;
}
