/*
 * Row of a requirement table that binds text and index columns by name and also holds a Sprite
 * field for an icon.
 */
using UnityEngine;

public class C_Require
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("name")]
    public string name;

    [CSVColumnAttributer("explainID")]
    public int explainID;


    [CSVColumnAttributer("explain")]
    public string explain;

    [CSVColumnAttributer("isStep")]
    public int isStep;

    [CSVColumnAttributer("weapType")]
    public int weapType;

    [CSVColumnAttributer("shortNameIndex")]
    public int shortNameIndex;

    [CSVColumnAttributer("iconName")]
    public string iconName;
    /// <summary>
    /// icon carries no column attribute, unlike every other field here; iconName is the
    /// column-bound text beside it.
    /// </summary>
    public Sprite icon;


}
