/*
 * Holds one cell's low and up objects; WeapItemManager toggles up.
 */
using UnityEngine;
using UnityEngine.UI;
public class WPItem : MonoBehaviour
{
    public GameObject low;
    public GameObject up;
}
