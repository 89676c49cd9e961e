/*
 * Lets the player drag a chapter map, moving it along the slanted line through the chapter anchors
 * built in Awake. On release a coroutine keeps the map gliding at the last drag speed, then picks
 * the chapter under pointCenter and sends "DragMapChangeChapter"; a new drag cancels any glide or
 * tween. ShowChapter and CheckPos tween the map to a chapter instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapDrag : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler
{
    /// <summary>
    /// Stops a running glide coroutine and any DOTween move so neither fights the finger.
    /// </summary>
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        StopAllCoroutines();
        dragTarget.DOKill();
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "DragMapChangeChapter" });
    }

    public Transform dragTarget;
    public Vector3[] posArr;
    public float w = 1920;
    public float h = 1080;
    public float offset_h=100;
    public float dragSpeed=1;

    public int num = 5;
    private int curDragIndex;

    public Transform pointCenter;
    private float LeftMaxX
    {
        get
        {
            return -(num-1)*w;
        }
    }

    private Vector3 leftDir;
    private Vector3 rightDir;
    private float sigleDis;// 两点距离
    public MapItem[] mapItems;

    // Use this for initialization
    void Awake()
    {
        posArr = new Vector3[num];
        Vector3 v = dragTarget.localPosition;
        for (int i = 0; i < num; i++)
        {
            // With defaults and a start of (0,0), the anchors are (0,0), (-1920,100), (-3840,200)
            // and so on.
            posArr[i] = new Vector3(-i * w + v.x , i * offset_h + v.y, 0);
        }
        // With defaults rightDir is about (0.9986, -0.052), pointing back toward the first
        // chapter.
        leftDir = Vector3.Normalize(posArr[1] - posArr[0]);
        rightDir = Vector3.Normalize(posArr[0] - posArr[1]);

        sigleDis = Vector3.Distance(posArr[0], posArr[1]);
        // Scales screen pixels to a 1920-wide reference, e.g. about 1.78 units per pixel on a
        // 1080-wide screen.
        speedP = 1920f / Screen.width;
    }

    private Vector3 adjustPos;
    private bool isAdjust;
    public int curChpaterIndex;
    
    private float speedP=1;
    public float slowSpeed = 150;

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.delta.x > 0)
        {
            // The limits are the fixed x values 0 and -(num-1)*w, -7680 with defaults, tested
            // before the step is applied.
            if (dragTarget.localPosition.x < 0)
            {
                // A signed delta along rightDir moves the map both ways; 100 pixels right at
                // speedP 1 gives about +99.9 in x and -5.2 in y.
                dragTarget.localPosition += rightDir * eventData.delta.x * speedP;
            }
        }
        else if (eventData.delta.x < 0)
        {
            if (dragTarget.localPosition.x > -(num - 1) * w)
            {
                dragTarget.localPosition += rightDir * eventData.delta.x * speedP;
            }
        }

        if (!isDraged)
        {
            Umeng.Analytics.Event("St_Touch_Map");
            isDraged = true;
        }
    }
    static bool isDraged = false;

    public void OnEndDrag(PointerEventData eventData)
    {
        System.Action onGlideEnd = () => {
            // Takes the first chapter whose next map item starts right of pointCenter, else the
            // last one; with num 5, passing mapItems[4].startPoint gives 4. mapItems needs num
            // entries.
            for (int i = 0; i < num - 1; i++)
            {
                if (pointCenter.position.x < mapItems[i + 1].startPoint.position.x)
                {
                    curChpaterIndex = i;
                    break;
                }
                else
                {
                    if (i == (num - 1) - 1)
                    {
                        curChpaterIndex = i + 1;
                    }
                }
            }
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "DragMapChangeChapter" });
        };

        StartCoroutine(CheckEnd(eventData.delta.x, onGlideEnd));
    }
    const float glideTime = 1;

    /// <summary>
    /// Eases the release speed linearly to zero over glideTime seconds, stopping early if the next
    /// step would leave the map bounds, then runs the callback.
    /// </summary>
    IEnumerator CheckEnd(float drag_x,System.Action ac)
    {
        float sign = Mathf.Sign(drag_x);
        float startSpeed = Mathf.Abs(drag_x*speedP);
        float t = 0;
        
        while(startSpeed>0&&drag_x != 0)
        {
            t += Time.smoothDeltaTime;
            float p = t / glideTime;
            p = Mathf.Clamp(p,0,1);
            // Speed is in units per frame, so a 30-unit start that fades over one second at 60
            // frames covers about 900 units.
            float speed = Mathf.Lerp(startSpeed, 0, p);
            Vector3 offsetV = rightDir * speed * sign;
            float lastX = dragTarget.localPosition.x+offsetV.x;
            // A step that would leave the bounds is dropped and the glide ends there, with the
            // callback still run.
            if (lastX<LeftMaxX||lastX>0)
            {
                break;
            }
            
            dragTarget.localPosition += offsetV;
            if (p == 1)
            {
                break;
            }
            yield return null;
        }
        ac();
    }

    public void ShowChapter(int index)
    {
        if (index<0||index>=num)
        {
            return;
        }
        curChpaterIndex = index;
        Vector3 pos = posArr[index];
        dragTarget.DOLocalMove(pos, 0.5f);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "DragMapChangeChapter" });
    }

    /// <summary>
    /// 语言切换后可以通过当前的等级找到当前的章节（直接使用 DoTween 比较方便） 但是考虑到中间关卡点有重要的表现 所以加了个判断 防止他飘 ，，，， 想要更好的交互可以区分关卡是第几个和章节是第几个 
    /// </summary>
    /// <param name="lvl"></param>
    public void CheckPos(int lvl)
    {
        // Five levels per chapter: level 7 is chapter 1, slot 3, and tweens to that anchor; level
        // 8 is slot 4 and aligns by end point instead.
        int lvl_chapter = lvl / 5;
        int lvl_Lvl = lvl % 5 + 1;
        if (lvl_Lvl <= 3 || lvl_chapter == 2)
        {
            ShowChapter(lvl_chapter);
        }
        else
        {
            // The world x gap from the chapter's end point to pointCenter is divided by the UI
            // root scale to get local units, then applied along rightDir to bring the end point
            // under the center.
            float offset_distance = pointCenter.position.x-mapItems[lvl_chapter].endPoint.position.x;
            Vector3 pos = dragTarget.localPosition +rightDir* offset_distance/Singleton<UIManager>.Instance.root.localScale.x;
            dragTarget.DOLocalMove(pos,0.1f);
        }
        curChpaterIndex = lvl_chapter;
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "DragMapChangeChapter" });
    }
    
    void Update()
    {
        
    }

    void CheckCurChapter()
    {
        for (int i = 0; i < num - 1; i++)
        {
            if (pointCenter.position.x < mapItems[i + 1].startPoint.position.x)
            {
                curChpaterIndex = i;
                break;
            }
            else
            {
                if (i == (num - 1) - 1)
                {
                    curChpaterIndex = i + 1;
                }
            }
        }
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "DragMapChangeChapter" });
    }
}
