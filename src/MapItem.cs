/*
 * Marks a map section's start and end points; MapDrag compares pointCenter against them.
 */
using UnityEngine;

public class MapItem : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;
}
