/*
 * Drives the armory screen that lists weapons the player can buy. BindElement looks up the UI
 * parts, then InitWeap builds one cloned card for each shown weapon from the weapon table, ordered
 * by sortIndex. OnOpen and the language event fill in each card's text and the visibility of its
 * unlock button. Clicking a card's button either sends the player to the pay screen or spends gold
 * to unlock that weapon. The lists showWeaps and allItems are filled in the same loop, so card i
 * describes weapon i.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ArmoryMediator : UIMediator
{


    WeapMagazineManager wmm;
    Text UnlockedText;
    Text GoldNum;
    Button ButtonAddGold;
    Button Button_Done;
    Button Armory_Restore_Btn;
    GridLayoutGroup GirdWeap;
    /// <summary>
    /// Defaults to 8, but InitWeap overwrites it with the number of shown weapons, and the card
    /// loops use it as their bound.
    /// </summary>
    public int itemNum = 8;

    /// <summary>
    /// Cloned cards, kept in the same order as showWeaps.
    /// </summary>
    List<MagazineItem> allItems = new List<MagazineItem>();
    List<WeapInfo> showWeaps = new List<WeapInfo>();

    public override void BindElement()
    {
        base.BindElement();

        wmm = FindComponet<WeapMagazineManager>("WeapMagazineManager");
        UnlockedText = FindComponet<Text>("UnlockedText");
        GoldNum = FindComponet<Text>("GoldNum");
        ButtonAddGold = FindComponet<Button>("ButtonAddGold");
        SetBtnFunc(ButtonAddGold, OnClickAddGold);

        Button_Done = FindComponet<Button>("Button_Done");
        SetBtnFunc(Button_Done, OnClickButton_Done);

        GirdWeap = FindComponet<GridLayoutGroup>("GirdWeap");

        Armory_Restore_Btn = FindComponet<Button>("Armory_Restore_Btn");
        SetBtnFunc(Armory_Restore_Btn, OnClickArmory_Restore_Btn);
        // Hidden at bind time, and nothing in this class shows it again.
        Armory_Restore_Btn.gameObject.SetActive(false);

        // Runs here so the cards exist before OnOpen and ShowWeapInfo index into allItems.
        InitWeap();

    }

    public override void OnOpen()
    {
        base.OnOpen();
        UnlockedText.text = string.Format("{0}/{1}",GetWeapUnlockCount(),itemNum);
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
        ShowWeapInfo();
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
        // Gold changes are broadcast under the enum name of DataType.Gold, so the label refreshes
        // whenever the balance moves.
        RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        RegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        UnRegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    void OnRestoreSuccess(GameEvent e)
    {
    }

    void OnRefreshGold(GameEvent e)
    {
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    void OnRefreshLanguage(GameEvent e)
    {
        ShowWeapInfo();
    }

    void OnClickAddGold()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/");
    }

    void OnClickArmory_Restore_Btn()
    {
        PaymentManager.Instance.RestoreBuy();

    }

    void OnClickButton_Done()
    {
        ToCloseMenu();
    }

    public int GetWeapUnlockCount()
    {
       // The weapon id doubles as a DataType key, and unlocking uses the same cast, so both read
       // and write one stored flag.
       return showWeaps.Count(it => SingletonClass<GameManager>.Instance.IsUnLockWeap((DataType)it.id));
    }

    public List<WeapInfo> GetShowWeaps()
    {
        var reVal = new List<WeapInfo>();

        // Keeps only rows whose isShow is non-zero, then orders them by ascending sortIndex, so
        // rows with sortIndex 3, 1, 2 come back as 1, 2, 3.
        int num = CSVDataInfo.MWeapInfo.Count;
        for (int i = 0; i < num; i++)
        {
            if (CSVDataInfo.MWeapInfo[i].isShow != 0)
            {
                reVal.Add(CSVDataInfo.MWeapInfo[i]);
            }
        }
        reVal.Sort((x, y) =>
        {
            return x.sortIndex.CompareTo(y.sortIndex);
        });
        return reVal;
    }

    public void InitWeap()
    {
        showWeaps = GetShowWeaps();
        itemNum = showWeaps.Count;
        // The template card is hidden and only its clones are shown, each parented beside it.
        wmm.item.gameObject.SetActive(false);
        for (int i = 0; i < itemNum; i++)
        {
            var item = UnityEngine.Object.Instantiate(wmm.item);
            item.transform.SetParent(wmm.item.transform.parent);
            // Cards are laid out left to right by cell width plus spacing: with cellSize.x 200 and
            // spacing.x 20, card 2 sits at x = 440.
            item.transform.localPosition = new Vector3(i * (GirdWeap.cellSize.x + GirdWeap.spacing.x), 0, 0);
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            allItems.Add(item);
            // The loop index is bound as the click argument, which OnClickUnLockWeapBtn casts back
            // to int.
            SetBtnFunc(item.btn, OnClickUnLockWeapBtn, i);

            item.priceText.text = showWeaps[i].price.ToString();
            item.icon.sprite = SingletonClass<GameManager>.Instance.LoadTex(ObjPath.uiSprite, showWeaps[i].icon);
        }
        // Initialised only after every clone exists, so it sees the full set of cards.
        wmm.centerOnChild.Init();
    }

    void ShowWeapInfo()
    {
        for (int i = 0; i < itemNum; i++)
        {
            var it = allItems[i];
            it.nameText.text = SingletonClass<GameManager>.Instance.GetText(showWeaps[i].nameIndex);
            it.descText.text = SingletonClass<GameManager>.Instance.GetText(showWeaps[i].descIndex);
            // The unlock button stays visible only while the weapon is still locked.
            it.btn.gameObject.SetActive(!SingletonClass<GameManager>.Instance.IsUnLockWeap((DataType)showWeaps[i].id));
        }
    }

    void OnClickUnLockWeapBtn(object obj)
    {
        int index = (int)obj;
        // A price equal to the balance is allowed: a price of 500 with 500 gold unlocks the weapon
        // and leaves 0.
        if (showWeaps[index].price > SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0))
        {
            Singleton<UIManager>.Instance.ShowTips("金币不足，请充值");
            Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/");
        }
        else
        {
            // Marks the weapon unlocked, then deducts the price, then hides the button and
            // refreshes the unlocked count.
            SingletonClass<PlayerData>.Instance.SetData((DataType)showWeaps[index].id, 1);
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, -(int)showWeaps[index].price);
            RefreshBtnState(index, false);
            // Records an analytics event keyed by the weapon id.
            Umeng.Analytics.Event("UnLockWeap", showWeaps[index].id.ToString());
        }
    }
    /// <summary>
    /// Recounts unlocks from the stored flags instead of adding one, then sets the card's button
    /// visibility to state.
    /// </summary>
    public void RefreshBtnState(int index, bool state)
    {
        UnlockedText.text = string.Format("{0}/{1}",GetWeapUnlockCount(),itemNum);
        allItems[index].btn.gameObject.SetActive(state);
    }
}
