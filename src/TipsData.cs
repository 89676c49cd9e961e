/*
 * Holds nine tip ids in tipsIndex and nine numbers in tipsP that sum to 150. Both are static,
 * shared, mutable lists.
 */
using UnityEngine;
using System.Collections.Generic;
public class TipsData : MonoBehaviour
{
    public static List<int> tipsIndex = new List<int>()
    {
        125,
        126,
        127,
        128,
        129,
        130,
        131,
        132,
        133
    };

    public static List<int> tipsP = new List<int>()
    {
       20,
        20,
        10,
        10,
        20,
        20,
        10,
        10,
        20
    };
}
