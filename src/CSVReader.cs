using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads a CSV TextAsset from Resources into rows: one header row of column names, comma cells
/// (no quoting; a comma in text is written %c), rows in file order, blank lines skipped.
/// </summary>
public static class CSVReader
{
    /// <summary>
    /// Fields marked [CSVColumnAttributer("col")] take the cell of the column named col; int and
    /// float use the invariant culture, an empty cell gives 0 or "". A missing asset gives an
    /// empty list.
    /// </summary>
    public static List<T> LoadCSV<T>(string path) where T : new()
    {
        List<T> rows = new List<T>();
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null || asset.text == null)
        {
            return rows;
        }

        string[] lines = asset.text.TrimStart('\uFEFF').Split('\n');
        List<CSVClassFieldInfo> fields = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            // A line of empty cells (",,,") counts as blank too.
            if (line.Replace(",", string.Empty).Trim().Length == 0)
            {
                continue;
            }
            string[] cells = line.Split(',');
            if (fields == null)
            {
                fields = MatchFields(typeof(T), ReadHead(cells));
                continue;
            }

            object row = new T();
            foreach (CSVClassFieldInfo field in fields)
            {
                string cell = field.iColumnIndex < cells.Length ? cells[field.iColumnIndex] : string.Empty;
                try
                {
                    field.filedInfo.SetValue(row, ParseCell(cell, field.filedInfo.FieldType));
                }
                catch (Exception e)
                {
                    throw new FormatException(string.Format("{0} line {1}, column {2}: bad value \"{3}\"", path, i + 1, field.sColumnName, cell), e);
                }
            }
            rows.Add((T)row);
        }
        return rows;
    }

    static CSVItemHead ReadHead(string[] cells)
    {
        CSVItemHead head = new CSVItemHead();
        head.iColumnCount = cells.Length;
        head.columns = new CSVItemColumn[cells.Length];
        for (int i = 0; i < cells.Length; i++)
        {
            head.columns[i] = new CSVItemColumn { iIndex = i, sColumnName = cells[i].Trim() };
        }
        return head;
    }

    /// <summary>
    /// Pairs each attributed field with the first column of its name; fields without a column keep
    /// their default value.
    /// </summary>
    static List<CSVClassFieldInfo> MatchFields(Type type, CSVItemHead head)
    {
        List<CSVClassFieldInfoAttr> attributed = new List<CSVClassFieldInfoAttr>();
        foreach (FieldInfo fi in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            CSVColumnAttributer attr = (CSVColumnAttributer)Attribute.GetCustomAttribute(fi, typeof(CSVColumnAttributer));
            if (attr != null)
            {
                attributed.Add(new CSVClassFieldInfoAttr { attr = attr, filedInfo = fi });
            }
        }

        List<CSVClassFieldInfo> fields = new List<CSVClassFieldInfo>();
        foreach (CSVClassFieldInfoAttr fa in attributed)
        {
            for (int i = 0; i < head.iColumnCount; i++)
            {
                if (head[i].sColumnName == fa.attr.sColumnName)
                {
                    fields.Add(new CSVClassFieldInfo { iColumnIndex = head[i].iIndex, sColumnName = head[i].sColumnName, filedInfo = fa.filedInfo });
                    break;
                }
            }
        }
        return fields;
    }

    static object ParseCell(string cell, Type type)
    {
        if (type == typeof(string))
        {
            return cell;
        }
        cell = cell.Trim();
        if (cell.Length == 0)
        {
            return Activator.CreateInstance(type);
        }
        return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
    }
}
