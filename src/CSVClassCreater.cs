/*
 * Small holder types for reading CSV data through reflection. CSVItemColumn and CSVItemHead
 * describe a header as column positions and names. CSVClassFieldInfoAttr pairs a reflected field
 * with its column attribute, and CSVClassFieldInfo pairs a field with a column index and name.
 */
using UnityEngine;
using System;
using System.Reflection;

public class CSVClassAttributer : Attribute
{
}

internal class CSVItemColumn
{
    public int iIndex { get; set; }
    public string sColumnName { get; set; }
}

internal class CSVItemHead
{
    internal int iColumnCount { get; set; }
    internal CSVItemColumn[] columns { get; set; }
    /// <summary>
    /// Reads straight from columns, so an index outside that array throws IndexOutOfRangeException;
    /// iColumnCount is not consulted.
    /// </summary>
    internal CSVItemColumn this[int index]
    {
        get { return columns[index]; }
    }
}

internal class CSVClassFieldInfoAttr
{
    public CSVColumnAttributer attr { get; set; }
    public FieldInfo filedInfo { get; set; }
}

internal class CSVClassFieldInfo
{
    public int iColumnIndex { get; set; }
    public string sColumnName { get; set; }
    public FieldInfo filedInfo { get; set; }
}
