/*
 * Builds one list of resources to preload and hands it to Loading.Instance.StartLoading together
 * with a completion callback. The list holds effect, enemy, box and mode prefabs plus two sound
 * clips. The static isLoaded flag is shared by every instance. After the first ToStartLoad, later
 * calls pass an empty list and use the loader only to reach the callback. Load runs as a
 * coroutine, but all its work comes before its single yield, so the list is built and handed over
 * during the StartCoroutine call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadPrefabsPre : MonoBehaviour {

    private static bool isLoaded = false;

	void Start () {

	}

    private System.Action onComplete;

    public void ToStartLoad(System.Action ac)
    {
        if (isLoaded)
        {
            Loading.Instance.StartLoading(new List<ResInfo>(), ac,-1);
        }
        else
        {
            // Kept in a field because the coroutine reads it when it calls StartLoading.
            onComplete = ac;
            StartCoroutine(Load());
        }
    }


    //加载函数
    private ResourceRequest reqAsyn = null;

    private int totalRes = 0;
    private int curRes = 0;
    IEnumerator Load()
    {
        Logger.LogManager.Log("Start Load Res : ");

     

        List<string> effectRes = new List<string>() {
                ObjName.Blood7_3.ToString(),
				ObjName.ZiDan_Effect.ToString(),
				ObjName.ZiDan_Effect_shouqiang.ToString(),
				ObjName.QiangFire.ToString(),
				ObjName.Eff_DeleteAllEnemy.ToString(),
				ObjName.Eff_shoot_null.ToString(),
				ObjName.PistolFire.ToString()
        };
        List<string> enemyRes = new List<string>() {
                ObjName.Enemy1.ToString(),
                ObjName.Enemy2.ToString(),
        ObjName.Enemy3.ToString(),
        ObjName.Enemy4.ToString(),
        ObjName.Enemy5.ToString(),
        };
        List<string> boxRes = new List<string>() {
                ObjName.Box.ToString(),
                ObjName.Box1.ToString(),
                ObjName.Box_topBox.ToString(),
        };
		List<string> soundRes = new List<string>() {
			"S_GLOCK17",
				"S_M870",
		};
		List<string> modeRes = new List<string>() {
			ObjName.House.ToString(),
		};

        // Entries are added group by group in a fixed order: effects, enemies, boxes, sounds, then
        // mode prefabs. Each entry gets its folder path prefix.
        List<ResInfo> resL = new List<ResInfo>();
        for (int i = 0; i < effectRes.Count; i++)
        {
            ResInfo ri = new ResInfo();
            ri.path = "Prefabs/Effect/";
            ri.name = effectRes[i].ToString();
            resL.Add(ri);
        }
        for (int i = 0; i < enemyRes.Count; i++)
        {
            ResInfo ri = new ResInfo();
            ri.path = "Prefabs/Enemy/";
            ri.name = enemyRes[i].ToString();
            resL.Add(ri);
        }
        for (int i = 0; i < boxRes.Count; i++)
        {
            ResInfo ri = new ResInfo();
            ri.path = "Prefabs/Box/";
            ri.name = boxRes[i].ToString();
            resL.Add(ri);
        }
        for (int i = 0; i<soundRes.Count; i++)
        {
            ResInfo ri = new ResInfo();
            ri.path = "Sound/";
            ri.name = soundRes[i].ToString();
            // Only sound entries set resType; the others keep whatever ResInfo defaults to.
            ri.resType = ResInfo.ResType.Sound;
            resL.Add(ri);
        }
        for (int i = 0; i < modeRes.Count; i++)
        {
            ResInfo ri = new ResInfo();
            ri.path = "Prefabs/Mode/";
            ri.name = modeRes[i].ToString();
            resL.Add(ri);
        }


        Loading.Instance.StartLoading(resL,onComplete,-1);
        isLoaded = true;
        yield return null;
    }
    void LogProcess()
    {

    }
}
