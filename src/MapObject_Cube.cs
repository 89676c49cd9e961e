/*
 * Adds nothing of its own, so it behaves exactly like MapObject.
 */
using UnityEngine;

public class MapObject_Cube : MapObject {

}
