/*
 * Holds task row objects, description texts, a reward text and gold transform.
 */
using UnityEngine;
using UnityEngine.UI;
public class TaskItem_End : MonoBehaviour
{
    public GameObject[] objs;
    public Text[] descTexts;    
    public Text addSliverText;//奖励水晶
    public Transform goldTran;
}
