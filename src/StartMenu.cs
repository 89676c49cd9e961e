using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartMenu : MonoBehaviour
{
    public LoadPrefabsPre loadPP;
    // Use this for initialization
    IEnumerator Start()
    {
        SingletonClass<EventMgr>.Instance.ClearAll();

        Loading.Instance.Init();
#if !UNITY_EDITOR
        Logger.LogManager.EnableLog = false;
#endif
        isRestFirstEnter = false;
        isClearAll = false;
        if (isClearAll)
        {
            PlayerPrefs.DeleteAll();
        }

        if (!isInit)
        {
            Application.targetFrameRate = 60;
            if (SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0) < 0)
            {
                SingletonClass<PlayerData>.Instance.SetData(DataType.Gold, 0);
            }
            if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) < 0)
            {
                SingletonClass<PlayerData>.Instance.SetData(DataType.GoldBest, 0);
            }

            isInit = true;

            if (!SingletonClass<PlayerData>.Instance.HasKey(DataType.oldUseWeapData.ToString()))
            {
                DataType[] dts = new DataType[] { DataType.MachineGun, DataType.M16, DataType.G_1911, DataType.G_zuolun, DataType.AK47, DataType.TangMu };
                int ln = dts.Length;
                for (int i = 0; i < ln; i++)
                {
                    if (SingletonClass<PlayerData>.Instance.HasKey(dts[i].ToString()))
                    {
                        SingletonClass<PlayerData>.Instance.SetWeapData(new WeapData { key = dts[i].ToString(), fragmentCount = 0, lvl = 1 });
                    }
                }
                SingletonClass<PlayerData>.Instance.SetWeapData(new WeapData { key = DataType.Pistol.ToString(), fragmentCount = 0, lvl = 1 });
                SingletonClass<PlayerData>.Instance.SetWeapData(new WeapData { key = DataType.Shotgun.ToString(), fragmentCount = 0, lvl = 1 });
                SingletonClass<PlayerData>.Instance.SetData(DataType.oldUseWeapData, 1);
            }

            if (!SingletonClass<PlayerData>.Instance.HasKey(DataType.Language.ToString()))
            {
                SetLangauge();
            }
            SingletonClass<GameManager>.Instance.curLanguageType = SingletonClass<PlayerData>.Instance.GetLanguageType();

            Singleton<SoundManager>.Instance.SetVolume_Sound(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1));
        }

        if (isRestFirstEnter)
        {
            SingletonClass<PlayerData>.Instance.DeleteData(DataType.FirstClickStartBtn);
        }

        yield return new WaitForSeconds(0.2f);
        Umeng.Analytics.Event("MainMenuTimes");
        yield return null;

        Singleton<UIManager>.Instance.OpenUI("TableBar_UI", "Prefabs/UI/", new object[] { TableBarMediator.ShowType.play });
        yield return new WaitForSeconds(0.02f);

        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            Singleton<UIManager>.Instance.OpenUI("Menu_Start_UI", "Prefabs/UI/");
        }
        else
        {
            Singleton<UIManager>.Instance.OpenUI("Story_UI", "Prefabs/UI/");
        }
        yield return new WaitForSeconds(0.02f);

        loadPP.ToStartLoad(ShowGame);

    }

    void ShowGame()
    {
        Loading.Instance.HideLoading();
        if (SingletonClass<GameManager>.Instance.IsGuidWeap())
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "Guid_Weap" });
        }
    }

    void SetLangauge()
    {
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Language, (int)LanguageType.Chinese);
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Language, (int)LanguageType.Chinese_T);
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Language, (int)LanguageType.Chinese);
        }
        else
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Language, (int)LanguageType.English);
        }
    } 

    public bool isClearAll;
    public bool isRestFirstEnter;
    static bool isInit = false;
}
