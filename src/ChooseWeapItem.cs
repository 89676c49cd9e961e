/*
 * Plain holder of UI references for one weapon choice button: on/off states, image, name, level
 * text, progress, button and its WeapLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseWeapItem
{
    public Transform Choose_Btn_Main_ON;
    public Transform Choose_Btn_Main_OFF;
    public Image Choose_Btn_Main_ON_IMG;

    public Text Choose_Btn_Main_ON_WPName;
    public Text Choose_Btn_Main_ON_WPLvNum;

    public Transform Choose_Btn_Main_ON_Progress_Full;
    public UIImageProcess Choose_Btn_Main_ON_Progress_ON;

    public Button btn;
    public WeapLevel wl;
}
