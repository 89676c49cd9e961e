using UnityEngine;

/// <summary>
/// Row of a weapon table bound by column name. It holds display indexes, a float price, icon, scene
/// and model names, two box tiers with their own _p, _num and name columns, and fragment values.
/// </summary>
public class WeapInfo
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("sortIndex")]
    public int sortIndex;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("descIndex")]
    public int descIndex;

    [CSVColumnAttributer("price")]
    public float price;

    [CSVColumnAttributer("icon")]
    public string icon;

    [CSVColumnAttributer("iconScene")]
    public string iconScene;

    [CSVColumnAttributer("iconModel")]
    public string iconModel;

    [CSVColumnAttributer("box_low_p")]
    public int box_low_p;

    [CSVColumnAttributer("box_low_num")]
    public int box_low_num;

    [CSVColumnAttributer("box_top_p")]
    public int box_top_p;

    [CSVColumnAttributer("box_top_num")]
    public int box_top_num;

    [CSVColumnAttributer("boxName_low")]
    public int boxName_low;

    [CSVColumnAttributer("boxName_top")]
    public int boxName_top;

    /// <summary>
    /// isShow is bound as an int column, not a bool.
    /// </summary>
    [CSVColumnAttributer("isShow")]
    public int isShow;

    [CSVColumnAttributer("sound")]
    public string sound;


    /// <summary>
    /// unlockFragment and turnFragment are floats here, while WeapLevel binds fragment as an int.
    /// </summary>
    [CSVColumnAttributer("unlockFragment")]
    public float unlockFragment;

    [CSVColumnAttributer("turnFragment")]
    public float turnFragment;

    /// <summary>
    /// animStart and animEnd are two separate float columns, and weaponType follows as an int.
    /// </summary>
    [CSVColumnAttributer("animStart")]
    public float animStart;

    [CSVColumnAttributer("animEnd")]
    public float animEnd;

    [CSVColumnAttributer("weaponType")]
    public int weaponType;


}
