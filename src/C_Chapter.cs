/*
 * Row of a chapter table with fields bound to CSV columns by name. lvl holds a '|'-separated list
 * of integers that GetLvls parses on first use and then caches.
 */
using UnityEngine;

public class C_Chapter
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("name")]
    public string name;

    [CSVColumnAttributer("lvl")]
    public string lvl;

    int[] _lvls;

    public int[] GetLvls()
    {
        if (_lvls != null)
        {
            return _lvls;
        }

        // Example: "3|4|5" gives {3, 4, 5}. The cached array itself is returned, so a caller that
        // edits it changes what later calls see.
        string[] arr = lvl.Split('|');
        int length = arr.Length;
        _lvls = new int[length];
        for (int i = 0; i < length; i++)
        {
            _lvls[i] = int.Parse(arr[i]);
        }
        return _lvls;

    }
}
