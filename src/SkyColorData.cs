/*
 * Asset of sky settings: camera, light and fog colours, and toggles for the light, night-mode
 * light and camera overlay. It also holds the fog start and end, the sky depth and
 * a_CameraOverlay. CreateAssetMenu adds it to the create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName =  "SColorData.asset")]
public class SkyColorData : ScriptableObject 
{
    public Color camColor;
    public bool isOpenLight;
    public Color lightColor;
    public bool isOpenNight_Mode_Light;
    public Color fogColor;
 
    public bool isOpenCameraOverlay = true;
    /// <summary>
    /// 天空盒 3D物体的深度
    /// </summary>
    public float skyBGDis = 35;
    public int startFog = 15;
    public int endFog = 45;
    public float a_CameraOverlay = 1;
 
}
