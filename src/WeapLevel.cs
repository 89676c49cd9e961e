/*
 * Weapon stats for one id and lvl: costs in fragment and silver, three bullet counts, then floats
 * for atk, shootAngle, shootDis, fireOfInteral and changeBulletTime, all bound by column name.
 */
using UnityEngine;

public class WeapLevel
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("lvl")]
    public int lvl;

    [CSVColumnAttributer("fragment")]
    public int fragment;

    [CSVColumnAttributer("silver")]
    public int silver;

    [CSVColumnAttributer("startBullet")]
    public int startBullet;

    [CSVColumnAttributer("showBullet")]
    public int showBullet;

    [CSVColumnAttributer("maxBullet")]
    public int maxBullet;

    [CSVColumnAttributer("atk")]
    public float atk;

    [CSVColumnAttributer("shootAngle")]
    public float shootAngle;

    [CSVColumnAttributer("shootDis")]
    public float shootDis;

    [CSVColumnAttributer("fireOfInteral")]
    public float fireOfInteral;

    [CSVColumnAttributer("changeBulletTime")]
    public float changeBulletTime;

}
