/*
 * Holds a window entry's own object, normal and highlight states, text and button.
 */
using UnityEngine;
using UnityEngine.UI;
public class WindowItem : MonoBehaviour
{
    public GameObject self;
    public GameObject normal;
    public GameObject highlight;
    public Text text;
    public Button btn;
    
}
