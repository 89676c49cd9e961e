/*
 * Row of a level table, bound column by column through the attribute names. It links a level to a
 * task group and a map group by id, and it carries tuning values as floats.
 */
using UnityEngine;

public class C_LVL
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("name")]
    public string name;

    [CSVColumnAttributer("taskGroupID")]
    public int taskGroupID;

    [CSVColumnAttributer("mapGroupID")]
    public int mapGroupID;


    [CSVColumnAttributer("startEvent")]
    public string startEvent;


    [CSVColumnAttributer("endEvent")]
    public string endEvent;

    [CSVColumnAttributer("houseDis")]
    public float houseDis;


    [CSVColumnAttributer("dialogueStart")]
    public int dialogueStart;

    [CSVColumnAttributer("dialogueEnd")]
    public int dialogueEnd;

    [CSVColumnAttributer("descIndex")]
    public int descIndex;

    [CSVColumnAttributer("hpTimes")]
    public float hpTimes;

    /// <summary>
    /// Five separate columns, speedEm1 to speedEm5, are each bound to their own float field rather
    /// than parsed from one list.
    /// </summary>
    [CSVColumnAttributer("speedEm1")]
    public float speedEm1;

    [CSVColumnAttributer("speedEm2")]
    public float speedEm2;

    [CSVColumnAttributer("speedEm3")]
    public float speedEm3;

    [CSVColumnAttributer("speedEm4")]
    public float speedEm4;

    [CSVColumnAttributer("speedEm5")]
    public float speedEm5;

    /// <summary>
    /// colorData and colorNightData are kept as raw strings; nothing in this class parses them.
    /// </summary>
    [CSVColumnAttributer("colorData")]
    public string colorData;

    [CSVColumnAttributer("colorNightData")]
    public string colorNightData;


}
