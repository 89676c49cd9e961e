/*
 * Shows progress as the width of an Image: the value v, clamped to 0..1, times (max - min) becomes
 * sizeDelta.x. The Process setter jumps to the new width at once, while SetProcess starts an
 * animation that Update runs over about one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageProcess : MonoBehaviour
{
	Image _image;
	public Image image{
		get{
			if(_image == null)
			{
				_image = GetComponent<Image>();
			}
			return _image;
		}
	}
	public float min;
	public float max;
	private float v;
	public float Process{
		set{
			v = value;
			lerpV = newV = v;
			lerpTime = 1;
			// With min 0, max 200 and a value of 0.5 the width is 100; values above 1 or below 0
			// stop at 200 or 0.
			image.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(v,0f,1f) * (max - min),image.rectTransform.sizeDelta.y);
		}
		get{
            if (max== min)
            {
                // A zero range reports full progress.
                return 1f;
            }
		    return v;
		}
	}
    private float oldV;
    private float newV;
    private float lerpV;
    private float lerpTime;
    void Update()
    {
        if(lerpTime < 1f)
        {
            lerpTime += Time.smoothDeltaTime; 
            lerpV = Mathf.Lerp(oldV,newV,lerpTime);
            v = lerpV;
            image.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(v,0f,1f) * (max - min),image.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// 会产生动画
    /// </summary>
    /// <param name="start">开始值.</param>
    /// <param name="end">结束值.</param>
    public void SetProcess(float start,float end)
    {
        if(v == end)
        {
            return;
        }
        lerpTime = 0;
        lerpV = start;
        oldV = start;
        newV = end;
    }
}
