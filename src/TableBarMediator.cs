/*
 * Drives a seven-tab bottom bar whose buttons open the gold, silver, armory, lottery, play, option
 * and story screens. Each tab's slot in the bars array equals its ShowType value, and curIndex
 * holds the highlighted tab. OnOpenUI hears about each screen opened elsewhere. It maps the screen
 * name to a tab, moves the highlight and records the opening event for that tab in typeDic.
 * OnClickBarBtn later closes the outgoing screen and replays the recorded event, or falls back to
 * a fixed screen for that tab. The armory and lottery badges are recomputed from player data on
 * open and on their refresh events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TableBarMediator : UIMediator
{
    public enum ShowType
    {
        gold,
        silver,
        weapon,
        lottery,
        play,
        option,
        map
    }

    /// <summary>
    /// Index of the highlighted tab, as a ShowType value; -1 until OnOpen reads one from Tag.
    /// </summary>
    private int curIndex = -1;

    private BarItem[] bars;
    
    /// <summary>
    /// Screen opened by the last tab click, closed before the next click opens another.
    /// </summary>
    private UIMediator curMediator;

    private static Dictionary<string, int> gp;

    /// <summary>
    /// Maps a tab index to the last OnOpenUI event recorded while that tab was current; its data
    /// array (name, path, argument) is what a later click on that tab reopens.
    /// </summary>
    private Dictionary<int, GameEvent> typeDic = new Dictionary<int, GameEvent>();

    private long LastLotteryTime;

    /// <summary>
    /// Per-tab flag for the play and map tabs' leaveObj marker; a key appears only once OnOpenUI
    /// sets it.
    /// </summary>
    private Dictionary<int, bool> showLeaveObjDic = new Dictionary<int, bool>();

    private bool isShowLeaveObj;

    private bool isGuidWeap;

    public override void BindElement()
    {
        base.BindElement();
        // Seven slots, one per ShowType value; the story button fills the map slot.
        bars = new BarItem[7];
        bars[(int)ShowType.gold] = FindComponet<BarItem>("TableBar_Btn_Gold");
        bars[(int)ShowType.silver] = FindComponet<BarItem>("TableBar_Btn_Silver");
        bars[(int)ShowType.weapon] = FindComponet<BarItem>("TableBar_Btn_Weapon");
        bars[(int)ShowType.lottery] = FindComponet<BarItem>("TableBar_Btn_Lottery");
        bars[(int)ShowType.play] = FindComponet<BarItem>("TableBar_Btn_Play");
        bars[(int)ShowType.option] = FindComponet<BarItem>("TableBar_Btn_Option");
        bars[(int)ShowType.map] = FindComponet<BarItem>("TableBar_Btn_Story");
        for (int i = 0; i < bars.Length; i++)
		{
			// The passed index is the ShowType value, so OnClickBarBtn can cast it back to pick
			// the tab.
			SetBtnFunc(bars[i].btn, OnClickBarBtn, i);
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Pushes the bar to z = -10 and keeps its x and y.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10f);
		// The gold tab shows GoldBest and the silver tab shows Gold, the same pairing
		// OnRefreshGoldBest and OnRefreshGold use.
		bars[(int)ShowType.gold].conText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
		bars[(int)ShowType.silver].conText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
		// Tag must be an object[] whose first element is a boxed int naming the starting tab; for
		// example, 4 selects play.
		ShowType showType = (ShowType)(int)(Tag as object[])[0];
		curIndex = (int)showType;
		RefreshBarState(curIndex);
		LastLotteryTime = SingletonClass<PlayerData>.Instance.GetDataLong(DataType.LastLotteryTime);
        // Clears every badge first; only the weapon and lottery badges are turned back on, by the
        // next two calls.
        for (int i = 0; i < bars.Length; i++)
        {
            bars[i].icon.gameObject.SetActive(false);
        }
		OnRefreshWeapDataInfo(null);
		OnRefreshSeverTime(null);
		// Play's return marker starts hidden; only OnOpenUI shows it again.
		bars[(int)ShowType.play].leaveObj.gameObject.SetActive(false);

        transform.SetAsLastSibling();
        isGuidWeap = false;
	}

	public override void OnRegister()
	{
		base.OnRegister();
		RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
		RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
		RegisterEvent("OnOpenUI", OnOpenUI);
		RegisterEvent("RefreshWeapDataInfo", OnRefreshWeapDataInfo);
		RegisterEvent("RefreshSeverTime", OnRefreshSeverTime);
		RegisterEvent("FreeGetBoxForVideo", OnFreeGetBoxForVideo);
		RegisterEvent("Guid_Weap", OnGuid_Weap);
	}

	public override void OnUnRegister()
	{
		base.OnUnRegister();
		UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
		UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
		UnRegisterEvent("OnOpenUI", OnOpenUI);
		UnRegisterEvent("RefreshWeapDataInfo", OnRefreshWeapDataInfo);
		UnRegisterEvent("RefreshSeverTime", OnRefreshSeverTime);
		UnRegisterEvent("FreeGetBoxForVideo", OnFreeGetBoxForVideo);
        UnRegisterEvent("Guid_Weap", OnGuid_Weap);
	}

    private void OnGuid_Weap(GameEvent e)
    {
        // Opens the guide only when GameManager reports the weapon guide is due, and points it at
        // the armory button's graphic.
        isGuidWeap = SingletonClass<GameManager>.Instance.IsGuidWeap();
        if (isGuidWeap)
        {
            Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/",
                new object[] { bars[(int)ShowType.weapon].btn.targetGraphic, 1, 0 });
        }
    }

	/// <summary>
	/// Sets the armory badge when at least one weapon, MachineGun excluded, can be unlocked or
	/// upgraded; the loop stops at the first such weapon.
	/// </summary>
	private void OnRefreshWeapDataInfo(GameEvent e)
	{
		bool isHasWeapUp = false;
        foreach (KeyValuePair<int, List<WeapLevel>> item in CSVDataInfo.MweapL)
        {
            if (item.Key == (int)DataType.MachineGun) continue;
            WeapData weapData = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)item.Key);
            WeapInfo weapInfo = CSVDataInfo.GetWeapInfo(item.Key);
            // Level 0 means locked, and unlocking needs only fragments up to unlockFragment.
            if (weapData.lvl == 0)
            {
                if (weapData.fragmentCount >= weapInfo.unlockFragment)
                {
                    isHasWeapUp = true;
                    break;
                }
            }
            else
            {
                // A level equal to the number of level rows is the top level, so there is nothing
                // left to upgrade.
                if (weapData.lvl == item.Value.Count)
                {
                    continue;
                }
				WeapLevel weapLevel = CSVDataInfo.GetWPInfo(item.Key, weapData.lvl + 1);
                if (weapLevel != null)
                {
                    // An upgrade needs the next level's fragments, its silver cost in Gold, and a
                    // fragment count that differs from clickFragmentCount. Example: at level 2 the
                    // next level asks 10 fragments and 500; with 12 fragments, 600 Gold and
                    // clickFragmentCount 8 the badge turns on, but with clickFragmentCount 12 it
                    // stays off.
                    if (weapData.fragmentCount >= weapLevel.fragment && SingletonClass<PlayerData>.Instance.GetData(DataType.Gold) >= weapLevel.silver && weapData.clickFragmentCount != weapData.fragmentCount)
                    {
                        isHasWeapUp = true;
                        break;
                    }
                }
            }
        }
        bars[(int)ShowType.weapon].icon.gameObject.SetActive(isHasWeapUp);
	}
	private void OnRefreshSeverTime(GameEvent e)
	{
		// The lottery badge turns on once at least PlayerData.timeInteral has passed on the server
		// clock since LastLotteryTime.
		bars[(int)ShowType.lottery].icon.gameObject.SetActive(Singleton<GameServerTime>.Instance.CurTime - LastLotteryTime >= PlayerData.timeInteral);
	}
	private void OnFreeGetBoxForVideo(GameEvent e)
	{
		// Only reloads the timestamp; the badge itself changes on the next RefreshSeverTime event.
		LastLotteryTime = SingletonClass<PlayerData>.Instance.GetDataLong(DataType.LastLotteryTime);
	}

	private void OnOpenUI(GameEvent e)
	{
		// data is an object[] with the screen name first, then the path and argument that
		// OnClickBarBtn reads.
		object[] objs = e.data as object[];
		int index = -1;
		switch (objs[0].ToString())
		{
		case "GetParts_UI":
		case "GETWP_UI":
		case "Tutorial_UI":
		case "Guide_UI":
		case "ChangeName_UI":
		case "Tools_UI":
			// These overlays leave the highlight, the recorded events and the markers untouched.
			return;
		case "TableBar_UI":
			// The bar's own opening is ignored too.
			return;
		case "Pay_UI":
			index = (int)ShowType.gold;
			break;
		case "Silver_UI":
			index = (int)ShowType.silver;
			break;
		case "NewArmory_UI":
		case "WPDetail_UI":
			index = (int)ShowType.weapon;
			break;
		case "Lottery_UI":
			index = (int)ShowType.lottery;
			break;
		case "Menu_Start_UI":
			index = (int)ShowType.play;
			showLeaveObjDic[(int)ShowType.play] = false;
			break;
		case "Choose_UI":
		case "Prepare_UI":
		// These screens keep the current tab. In Infinite mode they mark the play tab as having a
		// screen to return to, and otherwise they mark the map tab.
		case "1stCharge_UI":
			if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
			{
				showLeaveObjDic[(int)ShowType.play] = true;
			}
			else
			{
				showLeaveObjDic[(int)ShowType.map] = true;
			}
			break;
		case "Option_UI":
			index = (int)ShowType.option;
			break;
		case "Story_UI":
			index = (int)ShowType.map;
			showLeaveObjDic[(int)ShowType.map] = false;
			break;
		case "Mission_UI":
			index = (int)ShowType.map;
			showLeaveObjDic[(int)ShowType.map] = true;
			break;
		}
		// Unmapped names keep the previous tab, so the event is still recorded under that tab
		// below.
		if (index != -1)
		{
			curIndex = index;
		}
		RefreshBarState(curIndex);
		// The newest event for the current tab overwrites the older one. Example: with play
		// current, opening Choose_UI makes a later click on play reopen Choose_UI rather than
		// Menu_Start_UI.
		typeDic[curIndex] = e;
		// A marker shows only when its flag is set and its tab is not current; ContainsKey guards
		// against keys that were never set.
		bars[(int)ShowType.play].leaveObj.gameObject.SetActive(showLeaveObjDic.ContainsKey((int)ShowType.play) && showLeaveObjDic[(int)ShowType.play] && curIndex != (int)ShowType.play);
		bars[(int)ShowType.map].leaveObj.gameObject.SetActive(showLeaveObjDic.ContainsKey((int)ShowType.map) && showLeaveObjDic[(int)ShowType.map] && curIndex != (int)ShowType.map);
		// Keeps the bar above the newly opened screen.
		SetLast();
	}

	/// <summary>
	/// Does nothing while loading. Otherwise it closes both the screen this bar opened and the one
	/// recorded for the outgoing tab. It then reopens the target tab's recorded screen with its
	/// stored callback, or the tab's default screen if nothing is recorded. The highlight does not
	/// move here; OnOpenUI moves it.
	/// </summary>
	private void OnClickBarBtn(object obj)
    {
		if (Loading.Instance != null && Loading.Instance.IsLoading())
		{
			return;
		}
		if (curMediator != null)
		{
			curMediator.ToCloseMenu();
			curMediator = null;
		}
		if (typeDic.ContainsKey(curIndex))
		{
			object[] objs = typeDic[curIndex].data as object[];
			// Finds the recorded screen's mediator through the UI type name of its screen name.
			UIMediator mediator = GetMediator<UIMediator>(Singleton<UIManager>.Instance.GetUIType((string)objs[0]).ToString());
			if (mediator != null)
			{
				mediator.ToCloseMenu();
			}
		}
		int id = (int)obj;
		SendUmengEvent(id);
		// curIndex changes before the target screen opens.
		curIndex = id;
		if (typeDic.ContainsKey(curIndex))
		{
			object[] objs = typeDic[curIndex].data as object[];
			curMediator = Singleton<UIManager>.Instance.OpenUI((string)objs[0], (string)objs[1], objs[2], typeDic[curIndex].ac);
		}
		else
		{
			switch (id)
			{
			case (int)ShowType.gold:
				OnClickTableBar_Btn_Gold();
				break;
			case (int)ShowType.silver:
				OnClickTableBar_Btn_Silver();
				break;
			case (int)ShowType.weapon:
				OnClickTableBar_Btn_Weapon();
				break;
			case (int)ShowType.lottery:
				OnClickTableBar_Btn_Lottery();
				break;
			case (int)ShowType.play:
				OnClickTableBar_Btn_Play();
                // Play and map also set the game model to Infinite or Lvl, the same values
                // SendUmengEvent assigns.
                SingletonClass<GameManager>.Instance.gameModel = GameModel.Infinite;
				break;
			case (int)ShowType.option:
				OnClickTableBar_Btn_Option();
				break;
			case (int)ShowType.map:
				OnClickTableBar_Btn_Map();
                SingletonClass<GameManager>.Instance.gameModel = GameModel.Lvl;
                break;
			}
		}
    }

    private void SendUmengEvent(int index)
	{
		// Logs one analytics event per tab; play and map also set the game model.
		switch (index)
		{
		case (int)ShowType.gold:
			Umeng.Analytics.Event("Tap_Gold");
			break;
		case (int)ShowType.silver:
			Umeng.Analytics.Event("Tap_Silver");
			break;
		case (int)ShowType.weapon:
			Umeng.Analytics.Event("Tap_Armory");
			break;
		case (int)ShowType.lottery:
			Umeng.Analytics.Event("Tap_Parts");
			break;
		case (int)ShowType.play:
			Umeng.Analytics.Event("Tap_Play");
            SingletonClass<GameManager>.Instance.gameModel = GameModel.Infinite;
			break;
		case (int)ShowType.option:
			Umeng.Analytics.Event("Tap_Option");
			break;
		case (int)ShowType.map:
			Umeng.Analytics.Event("Tap_Stroy");
			SingletonClass<GameManager>.Instance.gameModel = GameModel.Lvl;
			break;
		}
	}
	
	/// <summary>
	/// Turns on both yes and no on every tab. It moves bbEfect forward only on the selected index
	/// and back on the rest; tabs without a bbEfect get no movement.
	/// </summary>
	private void RefreshBarState(int index)
	{
		for (int i = 0; i < bars.Length; i++)
		{
			bars[i].yes.gameObject.SetActive(true);
			bars[i].no.gameObject.SetActive(true);
			if (bars[i].bbEfect != null)
			{
				if (index == i)
				{
					bars[i].bbEfect.MoveForward();
				}
				else
				{
					bars[i].bbEfect.MoveBack();
				}
			}
		}
	}

	private void OnRefreshGold(GameEvent e)
	{
		bars[(int)ShowType.silver].conText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();		
	}

	private void OnRefreshGoldBest(GameEvent e)
	{
		bars[(int)ShowType.gold].conText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
	}
	
	private void OnClickTableBar_Btn_Gold()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/");
	}
	
	private void OnClickTableBar_Btn_Silver()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/");
	}
	
	private void OnClickTableBar_Btn_Weapon()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("NewArmory_UI", "Prefabs/UI/");
	}

	private void OnClickTableBar_Btn_Lottery()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Lottery_UI", "Prefabs/UI/");
	}

	private void OnClickTableBar_Btn_Play()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Menu_Start_UI", "Prefabs/UI/");
	}

	private void OnClickTableBar_Btn_Option()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Option_UI", "Prefabs/UI/");
	}
	
	private void OnClickTableBar_Btn_Map()
	{
		curMediator = Singleton<UIManager>.Instance.OpenUI("Story_UI", "Prefabs/UI/");
	}

    private void SetLast()
    {
        transform.SetAsLastSibling();
    }
}
