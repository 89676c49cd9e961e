/*
 * Map flag data: chapter and level numbers, a button, flag object and texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapFlagItem : MonoBehaviour
{
    public int chapter;
    public int lvl;
    public Button btn;
    public GameObject flag;
    public Text lvl_curText;
    public Text lvl_totalText;
}
