using UnityEngine;

/// <summary>
/// Row of a tip window given by text indexes for its title, content, left and right entries, with a
/// lightLeft or lightRight integer beside each side.
/// </summary>
public class WindowTips
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("titleIndex")]
    public int titleIndex;


    [CSVColumnAttributer("conIndex")]
    public int conIndex;


    [CSVColumnAttributer("lightLeft")]
    public int lightLeft;

    [CSVColumnAttributer("leftIndex")]
    public int leftIndex;


    [CSVColumnAttributer("lightRight")]
    public int lightRight;

    [CSVColumnAttributer("rightIndex")]
    public int rightIndex;

}
