/*
 * Declares two row types whose public fields each carry a CSVColumnAttributer naming a header
 * column, plus the attribute itself, which only stores that name and an index.
 */
using System;

public class EnemyInfo
{
    [CSVColumnAttributer("id")]
    public int id;
    [CSVColumnAttributer("name")]
    public string name;
    [CSVColumnAttributer("hp")]
    public float hp;
    [CSVColumnAttributer("atk")]
    public float atk;
    [CSVColumnAttributer("hpRatio")]
    public float hpRatio;
}

public class CardInfo
{
    /// <summary>
    /// Header is "ID" here but "id" in EnemyInfo; each string copies its own field's casing.
    /// </summary>
    [CSVColumnAttributer("ID")]
    public int ID;
    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;
    [CSVColumnAttributer("name")]
    public string name;
    [CSVColumnAttributer("fragmentId")]
    public int fragmentId;
    [CSVColumnAttributer("type")]
    public int type;
    [CSVColumnAttributer("icon")]
    public string icon;
    [CSVColumnAttributer("q")]
    public int q;
    [CSVColumnAttributer("p1")]
    public float p1;
    [CSVColumnAttributer("p2")]
    public float p2;
    [CSVColumnAttributer("p3")]
    public float p3;
}

public class CSVColumnAttributer : System.Attribute
{
    public string sColumnName;
    /// <summary>
    /// Nothing shown assigns this, so it stays 0.
    /// </summary>
    public int iIndex;

    public CSVColumnAttributer(string sName)
    {
        sColumnName = sName;
    }
}
