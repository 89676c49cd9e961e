/*
 * Holds a MagazineItem and a CenterOnChild reference.
 */
using UnityEngine;


public class WeapMagazineManager : MonoBehaviour
{
    public MagazineItem item;
    public CenterOnChild centerOnChild;
}
