/*
 * Row with an ID, a killMin and killMax pair, and integer columns w0 and w2 through w7. No w1
 * column is bound.
 */
using UnityEngine;

public class CardWeap
{
    [CSVColumnAttributer("ID")]
    public int ID;

    [CSVColumnAttributer("killMin")]
    public int killMin;

    [CSVColumnAttributer("killMax")]
    public int killMax;

    [CSVColumnAttributer("w0")]
    public int w0;

    [CSVColumnAttributer("w2")]
    public int w2;

    [CSVColumnAttributer("w3")]
    public int w3;

    [CSVColumnAttributer("w4")]
    public int w4;

    [CSVColumnAttributer("w5")]
    public int w5;

    [CSVColumnAttributer("w6")]
    public int w6;

    [CSVColumnAttributer("w7")]
    public int w7;
}
