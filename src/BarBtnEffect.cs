/*
 * Switches a button between two looks by tweening, with DOTween, the alpha of the listed images
 * and texts and the position of the listed transforms. MoveForward and MoveBack flip the shared
 * isBack flag and act only when the state really changes, so a repeated call in the same direction
 * does nothing. Both call Play, which stops any running tween on each target before starting a new
 * one toward the end or start value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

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

public class BarBtnEffect : MonoBehaviour
{
    public ChangeImageA[] imagesA;
    public ChangeTextA[] textsA;
	public ChangeObjPos[] objsPos;

    /// <summary>
    /// Starts true, so MoveBack returns at once until MoveForward has run.
    /// </summary>
    private bool isBack = true;

    /// <summary>
    /// Selected look: alphas and positions tween to their end values. Does nothing if already forward.
    /// </summary>
    public void MoveForward()
    {
        if (!isBack)
        {
            return;
        }
        isBack = false;
        Play(true);
    }

    /// <summary>
    /// Unselected look: the reverse of MoveForward, back to the start values.
    /// </summary>
    public void MoveBack()
    {
        if (isBack)
        {
            return;
        }
        isBack = true;
        Play(false);
    }

    void Play(bool forward)
    {
        // A null array counts as empty, so an unassigned list is skipped.
        foreach (ChangeImageA a in imagesA ?? new ChangeImageA[0])
        {
            a.image.DOKill();
            a.image.DOFade(forward ? a.end_a_image : a.start_a_image, a.timeImage);
        }
        foreach (ChangeTextA t in textsA ?? new ChangeTextA[0])
        {
            t.text.DOKill();
            t.text.DOFade(forward ? t.end_a_text : t.start_a_text, t.timeText);
        }
        foreach (ChangeObjPos p in objsPos ?? new ChangeObjPos[0])
        {
            Vector3 to = forward ? p.end : p.start;
            p.obj.DOKill();
            if (p.isLocal)
            {
                p.obj.DOLocalMove(to, p.time);
            }
            else
            {
                p.obj.DOMove(to, p.time);
            }
        }
    }
}
