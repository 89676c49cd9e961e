/*
 * Holds editor-set references to a card entry's icon, name, sign and two backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSignItem : MonoBehaviour
{
    public Image icon;
    public Text name;
    public Transform sign;
    public Image bg1;
    public Image bg2;

}
