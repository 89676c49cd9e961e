/*
 * Row of a dialogue table. Each public field is bound to the CSV column named in its attribute,
 * mixing integer ids and indexes with text fields such as icon, name and con.
 */
using UnityEngine;

public class C_Dialogue
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("sortIndex")]
    public int sortIndex;

    [CSVColumnAttributer("jump")]
    public int jump;

    [CSVColumnAttributer("pos")]
    public int pos;

    [CSVColumnAttributer("icon")]
    public string icon;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("name")]
    public string name;


    [CSVColumnAttributer("con")]
    public string con;

    [CSVColumnAttributer("conIndex")]
    public int conIndex;


}
