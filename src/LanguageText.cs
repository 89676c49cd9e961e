/*
 * Row of a text table: an id and an explain note, then one string column per language, from
 * chinese and tra_chinese through english, Japanese, Portuguese, Spanish and Russia, each bound by
 * its column name.
 */
using UnityEngine;

public class LanguageText
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("explain")]
    public string explain;

    [CSVColumnAttributer("chinese")]
    public string chinese;

    [CSVColumnAttributer("english")]
    public string english;

    [CSVColumnAttributer("tra_chinese")]
    public string tra_chinese;

    [CSVColumnAttributer("Japanese")]
    public string Japanese;

    [CSVColumnAttributer("Portuguese")]
    public string Portuguese;

    [CSVColumnAttributer("Spanish")]
    public string Spanish;

    [CSVColumnAttributer("Russia")]
    public string Russia;

}
