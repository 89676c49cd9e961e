/*
 * Holds the on and off objects of one progress marker.
 */
using UnityEngine;

public class TaskSignProcessItem : MonoBehaviour
{
    public GameObject on;
    public GameObject off;
}
