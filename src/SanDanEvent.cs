using UnityEngine;

public class SanDanEvent : MonoBehaviour {
    public Animator ar;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Equ()
    {

        // EquNum is clamped at zero, but EquSanDan is sent even when the count was already zero.
        var num = ar.GetInteger("EquNum");
        num--;
        if (num < 0)
            num = 0;
        ar.SetInteger("EquNum", num);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent
        {
            eventName = "EquSanDan"
        });
        
    }
}
