/*
 * Row of a task-group table: one task of a group with its requireID link, a target count and time,
 * a prompt interval and a gold value, all as integers bound by column name.
 */
using UnityEngine;

public class C_TaskGroup
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("taskID")]
    public int taskID;

    [CSVColumnAttributer("requireID")]
    public int requireID;

    [CSVColumnAttributer("targetNum")]
    public int targetNum;

    [CSVColumnAttributer("targetTime")]
    public int targetTime;

    [CSVColumnAttributer("promptInteral")]
    public int promptInteral;


    [CSVColumnAttributer("gold")]
    public int gold;


}
