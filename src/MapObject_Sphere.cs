/*
 * Declares no members and inherits all trigger and path behaviour from MapObject.
 */
using UnityEngine;

public class MapObject_Sphere : MapObject {

}
