/*
 * Fades an Image's alpha from a_start to a_end over time, restarting on each enable and disabling
 * itself when done.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelfA_Image : MonoBehaviour
{
    public float a_start;
    public float a_end=1;
    public float time=1;
    public float speed = 1;
    float timeNow;
    Image image;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timeNow += Time.smoothDeltaTime * speed;
        Color c = image.color;
        // timeNow advances by speed times frame time, so speed 2 with time 1 finishes in half a
        // second.
        c.a = Mathf.Lerp(a_start, a_end, timeNow / time);
        image.color = c;
        if (timeNow >= time)
        {
            this.enabled = false;
        }
    }
    private void OnEnable()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        timeNow = 0;

        Color c = image.color;
        // A zero time jumps straight to a_end and never runs Update.
        if (time == 0)
        {
            c.a = a_end;
            this.enabled = false;
        }
        else
        {
            c.a = a_start;
        }
        image.color = c;
    }
}
