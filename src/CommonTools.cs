/*
 * Static helpers for converting between colours and hex, making reflection-based deep copies, and
 * running simple checks on text input. ColorToHex and HexToColor use the same RRGGBBAA layout, so
 * each reverses the other up to rounding to steps of 1/255.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public static class CommonTools
{
    /// <summary>
    /// Color转换为水色值
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static string ColorToHex(Color color)
    {
        // Each channel is scaled to 0..255 and rounded. Example: r=1, g=0.5, b=0, a=1 gives 255,
        // 128, 0, 255, which formats as "FF8000FF". Channels outside 0..1 are not clamped, so 1.2
        // gives 306 and three hex digits.
        int r = Mathf.RoundToInt(color.r * 255);
        int g = Mathf.RoundToInt(color.g * 255);
        int b = Mathf.RoundToInt(color.b * 255);
        int a = Mathf.RoundToInt(color.a * 255);
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
    }

    public static Color HexToColor(string hex)
    {
        // Needs at least eight hex digits with no leading '#'. Shorter input makes Substring
        // throw, non-hex digits make byte.Parse throw, and any characters after the eighth are
        // ignored.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }

    /// <summary>
    /// 深层拷贝对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static T DeepCopy<T>(this T obj)
    {
        // Strings are immutable and value types are copied on assignment, so both are returned as
        // they are. A null argument reaches GetType and throws NullReferenceException.
        if (obj is string || obj.GetType().IsValueType) return obj;
        // An array has no parameterless constructor: it is cloned and its items copied one by one.
        Array array = obj as Array;
        if (array != null)
        {
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i)), i);
            return (T)(object)copy;
        }
        // The type needs a parameterless constructor, or CreateInstance throws.
        object retval = Activator.CreateInstance(obj.GetType());
        // Static fields are shared by every instance, so they are not copied.
        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (FieldInfo field in fields)
        {
            // Any failure on one field, including a null value reaching GetType, is swallowed, and
            // that field keeps whatever the new instance's constructor set.
            try { field.SetValue(retval, DeepCopy(field.GetValue(obj))); }
            catch {}
        }
        return (T)retval;
    }


    /// <summary>
    /// 判断字符串中有没有个顶特殊字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns>含有数据，返回false</returns>
    public static bool VaildCharacter(string str)
    {

        // The list is rebuilt on every call. Each entry is one character, matched against each
        // char of str through ToString, and it covers full-width ，。？ as well as ASCII punctuation.
        List<string> specialCharacter = new List<string>();


        specialCharacter.Add("~");
        specialCharacter.Add("`");
        specialCharacter.Add("!");
        specialCharacter.Add("@");
        specialCharacter.Add("#");
        specialCharacter.Add("$");
        specialCharacter.Add("%");
        specialCharacter.Add("^");
        specialCharacter.Add("&");
        specialCharacter.Add("*");
        specialCharacter.Add("(");
        specialCharacter.Add(")");
        specialCharacter.Add("-");
        specialCharacter.Add("+");
        specialCharacter.Add("=");
        specialCharacter.Add("[");
        specialCharacter.Add("]");
        specialCharacter.Add("{");
        specialCharacter.Add("}");
        specialCharacter.Add("|");
        specialCharacter.Add("\\");
        specialCharacter.Add(";");
        specialCharacter.Add(":");
        specialCharacter.Add("\"");
        specialCharacter.Add("'");
        specialCharacter.Add("<");
        specialCharacter.Add(">");
        specialCharacter.Add(",");
        specialCharacter.Add(".");
        specialCharacter.Add("，");
        specialCharacter.Add("。");
        specialCharacter.Add("?");
        specialCharacter.Add("？");
        specialCharacter.Add("/");

        char[] chars = str.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            if (specialCharacter.Contains(chars[i].ToString()))
            {
                // Returns false at the first match; an empty string returns true.
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// 超过最大字符数
    /// </summary>
    /// <param name="str"></param>
    /// <param name="maxLength"></param>
    /// <returns></returns>
    public static bool UpperLimitMaxLength(string str, int maxLength)
    {
        // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
        // counts as two.
        if (str.Length > maxLength)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the plain space counts as empty. A tab or newline makes the result true, and an empty
    /// string gives false.
    /// </summary>
    public static bool IsNotAllEmpty(string str)
    {
        char[] chars = str.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i].ToString() != " ")
            {
                return true;
            }
        }

        return false;
    }

}
