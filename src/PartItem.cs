/*
 * Holds the icon, name text and count text of one part entry.
 */
using UnityEngine;
using UnityEngine.UI;
public class PartItem : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text numText;    
}
