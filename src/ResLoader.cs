/*
 * Loads a fixed list of terrain prefabs from Prefabs/Terrain one after another when the component
 * starts, and each frame shows the current request's progress on a slider, as a percentage, and as
 * a finished-over-total count. The loaded assets are not kept.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResLoader : MonoBehaviour
{
    ResourceRequest asyn;
    private int lengthRes;//总任务量
    public Slider sliderProcess;
    public Text textProcess;//单个任务进度
    public Text totalProcess;//当前完成数
    private int curIndex;
    string[] resouceObjs = new string[]{
        "Ground_Map_1_3","Map1/Ground_Map_Grass_1","Map1/Ground_Map_Grass_2"
        ,"Map1/Ground_Map_Grass_3","Map1/Ground_Map_Grass_4","Map1/Ground_Map_Grass_5","Map1/Ground_Map_Grass_6"
        ,"Map1/Ground_Map_Grass_7","Map1/Ground_Map_Grass_8","Map1/Ground_Map_Grass_9"
        ,"Map1/Ground_Map_Grass_10","Map1/Ground_Map_Grass_11","Map1/Ground_Map_Grass_12"
        ,"Map1/Ground_Map_Grass_13","Map1/Ground_Map_Grass_14","Map1/Ground_Map_Grass_15"
        ,"Map1/Ground_Map_Grass_16","Map1/Ground_Map_Grass_17","Map1/Ground_Map_Grass_18"
        ,"Map1/Ground_Map_Grass_19","Map1/Ground_Map_Grass_20"
        ,"Map1/Ground_Map_Grass_21","Map1/Ground_Map_Grass_22"
    };
    /// <summary>
    /// Start runs as a coroutine, and each request is awaited before the next begins, so only one
    /// is in flight.
    /// </summary>
    IEnumerator Start()
    {
        lengthRes = resouceObjs.Length;
        for (int i = 0; i < lengthRes; i++)
        {
            asyn = Resources.LoadAsync<GameObject>(("Prefabs/Terrain/" + resouceObjs[i]));
            yield return asyn;
            Debug.Log(asyn.isDone);
            curIndex++;
        }
    }

    void Update()
    {
        if (asyn != null)
        {
            Debug.Log(asyn.progress + " .. " + asyn.isDone);
            sliderProcess.value = asyn.progress;
            // A progress of 0.5 shows "50%"; after three loads totalProcess shows 3/23.
            textProcess.text = string.Format("{0}%", asyn.progress * 100);
            totalProcess.text = string.Format("{0}/{1}", curIndex, lengthRes);
        }
    }
}
