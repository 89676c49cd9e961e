/*
 * Serializable group of camera, light, overlay and sky object references.
 */
using UnityEngine;
[System.Serializable]
public class ColorObjInfo
{
    public Camera cam;
    public Light light;
    public GameObject cameraOverlay;
    public Transform skyBG;
    public GameObject Night_Mode_Light;
}
