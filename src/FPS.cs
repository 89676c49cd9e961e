/*
 * One-shot frame-rate sampler that survives scene loads. CreateFPS builds a GameObject with this
 * component, and StartFPS resets the counters and begins counting. Once more than
 * fpsMeasuringDelta seconds have passed, the average rate is sent as one of three analytics events
 * and the object destroys itself. Start keeps only the first live instance in the static Instacne.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{

    public float fpsMeasuringDelta = 5f;
    private float timePassed;

    private int m_FrameCount = 0;
    private float m_FPS = 0.0f;

    bool isStart;

    public static FPS Instacne;

    void Start()
    {
        // A second instance destroys its own GameObject instead of replacing the first.
        if (Instacne != null)
        {
            Destroy(gameObject);
            return;
        }
        Instacne = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (!isStart)
        {
            return;
        }

        // Frames with zero deltaTime, such as frames where timeScale is 0, add neither a frame nor
        // time.
        if (Time.deltaTime != 0)
        {
            m_FrameCount = m_FrameCount + 1;
            timePassed = timePassed + Time.deltaTime;

            if (timePassed > fpsMeasuringDelta)
            {
                // Example: 250 frames over 5.02 s gives about 49.8, which falls in the 30–50
                // bucket.
                m_FPS = m_FrameCount / timePassed;

                timePassed = 0.0f;
                m_FrameCount = 0;

                OnComplete();

            }
        }
    }


    public FPS StartFPS()
    {
        m_FrameCount = 0;
        timePassed = 0.0f;

        isStart = true;
        return this;
    }

    void OnComplete()
    {
        isStart = false;

        // 统计性能上报
        if (m_FPS < 30)
        {
            Umeng.Analytics.Event("FPS_0_30");
        }
        else if (m_FPS < 50)
        {
            Umeng.Analytics.Event("FPS_30_50");
        }
        else
        {
            Umeng.Analytics.Event("FPS_50_Up");
        }

        Destroy(gameObject);

    }



    public static FPS CreateFPS()
    {
        FPS fps = new GameObject("FPS").AddComponent<FPS>();
        return fps;
    }

}
