/*
 * Row pairing an id with a gold amount and a silver amount.
 */
using UnityEngine;

public class SilverInfo
{
    [CSVColumnAttributer("id")]
    public int id;


    [CSVColumnAttributer("gold")]
    public int gold;

    [CSVColumnAttributer("silver")]
    public int silver;

}
