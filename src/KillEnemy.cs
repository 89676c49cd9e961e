/*
 * Row binding an id to a float time and an integer power by CSV column name.
 */
using UnityEngine;

public class KillEnemy
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("time")]
    public float time;

    [CSVColumnAttributer("power")]
    public int power;
}
