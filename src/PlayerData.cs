/*
 * Persistent player data kept in PlayerPrefs: each key and value passes through
 * EncryptDecipherTool before storage, and each SaveData call raises an EventMgr event named after
 * the plain key. Typed helpers turn DataType values into keys and numbers into strings; weapon and
 * task records are packed into "|"-separated strings by WeapData and TaskProcess. Reads find a
 * stored value only if Encrypt turns the same key into the same string each time.
 */
using System;
using UnityEngine;

public class PlayerData : SingletonClass<PlayerData>
{
    public const int addGold_OnPayUI = 400;
    public const int addGold_Gift = 38888;
    public const int boxCostGold1 = 200;
    public const int boxCostGold2 = 800;
    public const int cardCostGold = 20;
    public const Int64 timeInteral = 14400;
    public static bool IsOpenAll = false;

    public static string[] languageTexts ={"ENGLISH", "中文","繁體中文", "日本語"
        , "Español", "Português", "русский"};
    public string LVLMODEL
    {
        get
        {
            return string.Empty;
        }
    }

    #region DataType
    /// <summary>
    /// The default goes in as text so a missing key parses back to d; a stored value that is not an
    /// integer makes int.Parse throw.
    /// </summary>
    public int GetData(DataType type, int d = 0)
    {
        string s = GetData(type.ToString(), d.ToString());
        return int.Parse(s);
    }
    public long GetDataLong(DataType type, long d = 0)
    {
        string s = GetData(type.ToString(), d.ToString());
        return long.Parse(s);
    }
    /// <summary>
    /// Adds d to the stored value and floors at 0: stored 5 with d = -8 saves 0.
    /// </summary>
    public void ChangeData(DataType type, int d)
    {
        int num = GetData(type) + d;
        if (num < 0)
        {
            num = 0;
        }
        SetData(type, num);
    }
    public void ChangeDataLong(DataType type, long d)
    {
        long num = GetDataLong(type) + d;
        if (num < 0)
        {
            num = 0;
        }
        SetData(type, num);
    }
    public void SetData(DataType type, object v)
    {
        SaveData(type.ToString(), v);
    }

    #endregion

    #region save and delete
    public void SaveData(string key, object d)
    {
        string str_key = EncryptDecipherTool.Encrypt(key);
        string str_v = EncryptDecipherTool.Encrypt(d.ToString());
        PlayerPrefs.SetString(str_key, str_v);
        // Listeners receive the plain key, not the encrypted one.
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = key });
    }

    public string GetData(string key, string d = "0")
    {
        // The default is returned as given, without decrypting.
        if (!HasKey(key))
            return d;
        string str_key = EncryptDecipherTool.Encrypt(key);
        string str_v = PlayerPrefs.GetString(str_key);
        return EncryptDecipherTool.Decipher(str_v);
    }

    public bool HasKey(string key)
    {
        string encryptKey = EncryptDecipherTool.Encrypt(key);
        if (PlayerPrefs.HasKey(encryptKey))
        {
            return true;
        }
        return false;
    }
    public void DeleteData(DataType key)
    {
        string encryptKey = EncryptDecipherTool.Encrypt(key.ToString());
        // Unlike SaveData, deleting sends no event.
        PlayerPrefs.DeleteKey(encryptKey.ToString());
    }
    #endregion

    #region languge
    public LanguageType GetLanguageType()
    {
        // Falls back to english when no language is stored.
        return (LanguageType)GetData(DataType.Language, (int)LanguageType.english);
    }
    #endregion

    #region  weaphon
    public bool IsUnLockWeap(DataType type)
    {
        WeapData wd = GetWeapData(type);
        if (wd.lvl > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Changes only fragmentCount, floored at 0, then saves the whole record.
    /// </summary>
    public void ChangeWeapData(DataType dt, int num)
    {
        WeapData wd = GetWeapData(dt);
        wd.fragmentCount += num;
        if (wd.fragmentCount < 0)
            wd.fragmentCount = 0;
        SetWeapData(wd);
    }

    /// <summary>
    /// Two events follow: the key event from SaveData, then RefreshWeapDataInfo.
    /// </summary>
    public void SetWeapData(WeapData wd)
    {
        SaveData(wd.key, wd.GetData());
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "RefreshWeapDataInfo" });
    }
    /// <summary>
    /// A missing key gives level 0, or level 1 when IsOpenAll is set. A stored plain zero is a
    /// locked weapon; any other value without "|" is treated as an unlocked weapon: it is
    /// rewritten as a full record at level 1.
    /// </summary>
    public WeapData GetWeapData(DataType dt)
    {
        if (!HasKey(dt.ToString()))
        {
            return new WeapData { key = dt.ToString(), lvl = PlayerData.IsOpenAll ? 1 : 0 };
        }
        string v = GetData(dt.ToString());
        if (!v.Contains("|") && v != "0")
        {
            WeapData wd1 = new WeapData();
            wd1.key = dt.ToString();
            wd1.fragmentCount = 0;
            wd1.lvl = 1;
            SaveData(dt.ToString(), wd1.GetData());
            return wd1;
        }
        else if (v == "0")
        {
            return new WeapData { key = dt.ToString() };
        }
        else
        {
            // A record containing "|" is parsed field by field by WeapData.SetData.
            WeapData wd1 = new WeapData();
            wd1.SetData(v);
            return wd1;
        }
    }
    #endregion

    /// <summary>
    /// Returns the first level from 0 to 99 with no saved key: with 0 and 1 saved it gives 2. If
    /// all 100 are saved it returns 0.
    /// </summary>
    public int GetMaxUnlockChapterLVL()
    {
        for (int i = 0; i < 100; i++)
        {
            if (!IsUnlockChapterLVL(i))
                return i;
        }
        return 0;
    }

    public bool IsUnlockChapterLVL(int lvl)
    {
        return HasKey(LVLMODEL + "CHATPER_LVL_" + lvl);
    }

    public void SaveChapterLVL(int lvl)
    {
        // Only key presence is checked later, so the stored value does not matter.
        SaveData(LVLMODEL + "CHATPER_LVL_" + lvl, 1);//成功过一次就作为解锁标识
    }

    #region task
    public void SetTaskProcess(TaskProcess tp)
    {
        // id is cast back to RequrementType so this key, level then type name, matches the one
        // GetTaskProcess builds.
        string key = LVLMODEL + string.Format("{0}_{1}", tp.lvl, (RequrementType)tp.id);
        SaveData(key, tp.GetData());
    }
    public TaskProcess GetTaskProcess(int lvl, RequrementType rt)
    {
        string key = LVLMODEL + string.Format("{0}_{1}", lvl, rt);
        if (!HasKey(key))
        {
            // A missing record starts with complete at 0.
            return new TaskProcess { lvl = lvl, id = (int)rt };
        }
        string v = GetData(key);
        TaskProcess tp = new TaskProcess();
        tp.SetData(v);
        return tp;
    }
    #endregion
}

public class WeapData
{
    /// <summary>
    /// The DataType name, written as the first field of the record.
    /// </summary>
    public string key;
    public int fragmentCount;
    public int lvl;
    public int clickFragmentCount;
    public string GetData()
    {
        // Layout is key|fragmentCount|lvl|clickFragmentCount: 3 fragments at level 2 give
        // key|3|2|0.
        return string.Format("{0}|{1}|{2}|{3}", key, fragmentCount, lvl, clickFragmentCount);
    }
    public void SetData(string data)
    {
        string[] ss = data.Split('|');
        // Fewer than 3 fields leaves the object unchanged; a 3-field record sets
        // clickFragmentCount to 0.
        if (ss.Length < 3)
            return;
        key = ss[0];
        fragmentCount = int.Parse(ss[1]);
        lvl = int.Parse(ss[2]);
        if (ss.Length < 4)
            clickFragmentCount = 0;
        else
            clickFragmentCount = int.Parse(ss[3]);
    }
}

/// <summary>
/// task进度数据
/// </summary>
public class TaskProcess
{
    public C_Require c_req;
    public int lvl; 
    public int id;
    public int complete;

    public int target;
    public int target2;
    public int num;
    /// <summary>
    /// Only lvl, id and complete are stored; c_req, target, target2 and num are not persisted.
    /// </summary>
    public string GetData()
    {
        return string.Format("{0}|{1}|{2}", lvl, id, complete);
    }

    public void SetData(string data)
    {
        // Needs at least 3 integer fields; fewer, or non-integers, throw.
        string[] ss = data.Split('|');
        lvl = int.Parse(ss[0]);
        id = int.Parse(ss[1]);
        complete = int.Parse(ss[2]);
    }
}
