using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Serializable so that arrays of these can be edited in the Inspector.
/// </summary>
[Serializable]
public class ChangeImageA
{
    public Image image;
    public float timeImage;
    public float start_a_image;
    public float end_a_image;
}

[Serializable]
public class ChangeTextA
{
    public Text text;
    public float timeText;
    public float start_a_text;
    public float end_a_text;
}

[Serializable]
public class ChangeObjPos
{
	public Transform obj;
	public float time;
	public Vector3 start;
	public Vector3 end;
	public bool isLocal = true;
}

/// <summary>
/// Holds the alpha and position tweens that are set up in the Inspector for a bar button.
/// </summary>
public class BarBtnEffect : MonoBehaviour
{
    public ChangeImageA[] imagesA;
    public ChangeTextA[] textsA;
	public ChangeObjPos[] objsPos;

    private bool isBack = true;
}
