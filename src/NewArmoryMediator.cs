/*
 * Runs the armory grid. BindElement clones a hidden template once for each weapon whose table row
 * has isShow set, ordered by sortIndex, so allItems[i] always matches showWeaps[i]. ShowWeapInfo
 * redraws each cell's lock state, level, fragment progress and hints from PlayerData and
 * GameManager; it runs on open and again on language, weapon upgrade and weapon data events.
 * Clicking a cell clears its action badge by recording the fragment count the player has seen,
 * then opens that weapon's detail screen. The header shows the unlocked count and both currencies,
 * which Gold and GoldBest events keep current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class NewArmoryMediator: UIMediator
{
	/// <summary>
	/// The default 8 is replaced by InitWeap with the number of shown weapons, before OnOpen or
	/// ShowWeapInfo read it.
	/// </summary>
	public int itemNum = 8;
	private ArmoryItem arItem;
	private List<ArmoryItem> allItems = new List<ArmoryItem>();
	private Text UnlockedText;
	private Text GoldNum;
	private Button ButtonAddGold;
	private Text NewArmory_GoldBest_Num;
	private Button NewArmory_GoldBest_Frame;
	private Button Button_Done;
	private Button Armory_Restore_Btn;
	private Button NewArmory_Btn_GetParts;
	private GridLayoutGroup GirdWeap;
	private List<WeapInfo> showWeaps = new List<WeapInfo>();
	private ScrollRect srect;
	public override void BindElement ()
	{
		base.BindElement ();
		UnlockedText = FindComponet<Text>("NewArmory_Unlocked_Num");
		GoldNum = FindComponet<Text>("NewArmory_Gold_Num");
		ButtonAddGold = FindComponet<Button>("NewArmory_Gold_Frame");
		SetBtnFunc(ButtonAddGold,OnClickAddGold);
		NewArmory_GoldBest_Num = FindComponet<Text>("NewArmory_GoldBest_Num");
		NewArmory_GoldBest_Frame = FindComponet<Button>("NewArmory_GoldBest_Frame");
		SetBtnFunc(NewArmory_GoldBest_Frame,OnClickAddGoldBest);
		Button_Done = FindComponet<Button>("NewArmory_Btn_Done");
		SetBtnFunc(Button_Done,OnClickButton_Done);
		Armory_Restore_Btn = FindComponet<Button>("NewArmory_Restore_Btn");
		SetBtnFunc(Armory_Restore_Btn,OnClickArmory_Restore_Btn);
		NewArmory_Btn_GetParts = FindComponet<Button>("NewArmory_Btn_GetParts");
		SetBtnFunc(NewArmory_Btn_GetParts,OnClickNewArmory_Btn_GetParts);
		GirdWeap = FindComponet<GridLayoutGroup>("NewArmoryGrid");
		arItem = FindComponet<ArmoryItem>("NewArmory_WP");
		// The template stays hidden; only its clones appear in the grid.
		arItem.gameObject.SetActive(false);
		srect = FindComponet<ScrollRect>("Sc");
		// The restore button is switched off here and nothing in this class turns it back on.
		Armory_Restore_Btn.gameObject.SetActive(false);
		InitWeap();
	}
	public override void OnOpen ()
	{
		base.OnOpen ();
		UnlockedText.text = string.Format("{0}/{1}",GetWeapUnlockCount(),itemNum);
		GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
		NewArmory_GoldBest_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
		ShowWeapInfo();
		// Scrolling is re-enabled on every open because CheckGuide turns it off while the weapon
		// guide is shown.
		srect.enabled = true;
		Umeng.Analytics.Event("Show_Armory");
		isGuidWeap = false;
		// CheckGuide is invoked by its string name after a tenth of a second, resetting isGuidWeap
		// first.
		Invoke("CheckGuide",0.1f);
	}
	bool isGuidWeap;
	void CheckGuide()
	{
		isGuidWeap = SingletonClass<GameManager>.Instance.IsGuidWeap();
		if(isGuidWeap)
		{
			// The guide points at the first cell's unlocked background, so at least one weapon
			// must be shown.
			Singleton<UIManager>.Instance.OpenUI("Guide_UI","Prefabs/UI/",new object[]{allItems[0].unLockBg.GetComponent<Image>(),2,0},null);
			srect.enabled = false;
		}
	}
	public override void OnRegister ()
	{
		base.OnRegister ();
		RegisterEvent("OnRefreshLanguage",OnRefreshLanguage);
		RegisterEvent(DataType.Gold.ToString(),OnRefreshGold);
		RegisterEvent(DataType.GoldBest.ToString(),OnRefreshGoldBest);
		RegisterEvent("OnRestoreSuccess",OnRestoreSuccess);
		RegisterEvent("UpgradeWeap",OnUpgradeWeap);
		RegisterEvent("RefreshWeapDataInfo",OnRefreshWeapDataInfo);
	}

	public override void OnUnRegister ()
	{
		base.OnUnRegister ();
		UnRegisterEvent("OnRefreshLanguage",OnRefreshLanguage);
		UnRegisterEvent(DataType.Gold.ToString(),OnRefreshGold);
		UnRegisterEvent(DataType.GoldBest.ToString(),OnRefreshGoldBest);
		UnRegisterEvent("OnRestoreSuccess",OnRestoreSuccess);
		UnRegisterEvent("UpgradeWeap",OnUpgradeWeap);
		UnRegisterEvent("RefreshWeapDataInfo",OnRefreshWeapDataInfo);
	}
	void OnRefreshWeapDataInfo(GameEvent e)
	{
		ShowWeapInfo();
	}
	void OnUpgradeWeap(GameEvent e)
	{
		ShowWeapInfo();
	}
	void OnRestoreSuccess(GameEvent e)
	{
	}
	void OnRefreshGoldBest(GameEvent e)
	{
		NewArmory_GoldBest_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
	}
	void OnRefreshGold(GameEvent e)
	{
		GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
	}
	void OnRefreshLanguage(GameEvent e)
	{
		ShowWeapInfo();
	}
	void OnClickAddGoldBest()
	{
		Singleton<UIManager>.Instance.OpenUI("Pay_UI","Prefabs/UI/",null,null);
	}
	void OnClickAddGold()
	{
		Singleton<UIManager>.Instance.OpenUI("Silver_UI","Prefabs/UI/",null,null);
	}

	void OnClickNewArmory_Btn_GetParts()
	{
		Singleton<UIManager>.Instance.OpenUI("Lottery_UI","Prefabs/UI/",null,null);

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
		// Counts the shown weapons that GameManager reports as unlocked, for example 3 of 8.
		return showWeaps.Count(it=>SingletonClass<GameManager>.Instance.IsUnLockWeap((DataType)it.id));
	}
	public List<WeapInfo> GetShowWeaps()
	{
		// This local list shadows the field; InitWeap assigns the result to the field.
		List<WeapInfo> showWeaps = new List<WeapInfo>();
		int count = CSVDataInfo.MWeapInfo.Count;
		for(int i=0;i<count;i++)
		{
			// Any nonzero isShow value counts as shown.
			if(CSVDataInfo.MWeapInfo[i].isShow!=0)
			{
				showWeaps.Add(CSVDataInfo.MWeapInfo[i]);
			}
		}
		// List.Sort is not stable, so weapons with equal sortIndex may come out in either order.
		showWeaps.Sort((x,y)=>x.sortIndex.CompareTo(y.sortIndex));
		return showWeaps;
	}
	public void InitWeap()
	{
		showWeaps = GetShowWeaps();
		itemNum = showWeaps.Count;
		// Cells are created once per mediator, in BindElement; later opens only refresh them.
		for(int i=0;i<itemNum;i++)
		{
			ArmoryItem item = Instantiate(arItem);
			item.transform.SetParent(GirdWeap.transform);
			// Keeps the clone's x and y and zeroes z so it sits flat in the canvas.
			item.transform.localPosition = new Vector3(item.transform.localPosition.x,item.transform.localPosition.y,0f);
			item.transform.localScale = Vector3.one;
			item.icon.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/",CSVDataInfo.GetWeapInfo(showWeaps[i].id).icon);
			item.gameObject.SetActive(true);
			allItems.Add(item);
			// The index i is the click payload, so the handler can index both allItems and
			// showWeaps.
			SetBtnFunc(item.btn,OnClickUnLockWeapBtn,i);
		}
	}
	private void ShowWeapInfo()
	{
		for(int i=0;i<itemNum;i++)
		{
			ArmoryItem item = allItems[i];
			WeapInfo weapInfo = CSVDataInfo.GetWeapInfo(showWeaps[i].id);
			bool isUnlocked = SingletonClass<GameManager>.Instance.IsUnLockWeap((DataType)showWeaps[i].id);
            item.lockBg.SetActive(!isUnlocked);
			item.lockObj.SetActive(!isUnlocked);
			item.unLockBg.SetActive(isUnlocked);

			WeapData wpData = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)showWeaps[i].id);
			item.lvlText.text = wpData.lvl.ToString();
			WeapLevel maxWP = CSVDataInfo.GetMaxWPInfo(showWeaps[i].id);
			// At max level there is no next-level row, so the max row is used instead.
			WeapLevel nextLevelWeapData = CSVDataInfo.GetWPInfo(showWeaps[i].id,wpData.lvl+1);
			if(nextLevelWeapData==null)
			{
				nextLevelWeapData = maxWP;
			}
			// Locked weapons count toward their unlock fragments, unlocked ones toward the next
			// level's fragments; with 12 fragments and 20 needed the text is "12/20" and the fill
			// 0.6.
			float maxNum = isUnlocked?nextLevelWeapData.fragment:weapInfo.unlockFragment;
			item.processText.text = string.Format("{0}/{1}",wpData.fragmentCount,maxNum);
			item.nameText.text = SingletonClass<GameManager>.Instance.GetText(CSVDataInfo.GetWeapInfo(showWeaps[i].id).nameIndex);
			item.fillImage.fillAmount = wpData.fragmentCount/maxNum;

			// The glow needs enough fragments and a level below the maximum.
			bool isEnough = wpData.fragmentCount>=maxNum&&!(maxWP.lvl == wpData.lvl);
			item.lightObj.SetActive(isEnough);
			// Unlocking needs only fragments; upgrading also needs Gold of at least the next
			// level's silver cost.
			bool canOper = isEnough&&(!isUnlocked ||(SingletonClass<PlayerData>.Instance.GetData(DataType.Gold)>=nextLevelWeapData.silver));
			// The badge hides once the player has clicked at the current fragment count; new
			// fragments make the two counts differ and bring it back.
			item.sign_canOper.gameObject.SetActive(canOper&&!(wpData.clickFragmentCount==wpData.fragmentCount));

		}
	}
	void OnClickUnLockWeapBtn(object obj)
	{
		int index = (int)obj;
		// The badge state is read from the UI rather than recomputed, so it reflects the last
		// ShowWeapInfo.
		if(allItems[index].sign_canOper.activeSelf)
		{
			WeapData wpData = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)showWeaps[index].id);
			// Records the fragment count the player has seen and saves it; the badge itself stays
			// until the next ShowWeapInfo.
			wpData.clickFragmentCount = wpData.fragmentCount;
			SingletonClass<PlayerData>.Instance.SetWeapData(wpData);
		}

		// The weapon id is passed boxed in an object[], with OpenAgain as the fourth argument.
		Singleton<UIManager>.Instance.OpenUI("WPDetail_UI","Prefabs/UI/",new object[]{showWeaps[index].id},OpenAgain);

	}
	/// <summary>
	/// Refreshes the unlocked counter and shows or hides one cell's button; index must be a valid
	/// allItems index.
	/// </summary>
	public void RefreshBtnState(int index,bool state)
	{
		UnlockedText.text = string.Format("{0}/{1}",GetWeapUnlockCount(),itemNum);
		allItems[index].btn.gameObject.SetActive(state);
	}
}
