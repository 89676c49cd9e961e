/*
 * Holds public references to one armory entry's UI parts; with no logic of its own, other scripts
 * must set and drive them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmoryItem : MonoBehaviour
{
    public GameObject lockObj;

    public GameObject lockBg;
    public GameObject unLockBg;

    public Image icon;

    public Image fillImage;

    public Text lvlText;
    public Text processText;

    public Button btn;

    public Text nameText;
    public GameObject lightObj;

    public GameObject sign_canOper;
    public Animator PromptAR;
}
