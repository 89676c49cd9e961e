/*
 * Drives the main start screen. BindElement looks up its widgets by name and wires the armory,
 * tools and both play buttons. OnOpen fills the silver and gold counters and the lifetime totals
 * from PlayerData, and OnRegister subscribes to Gold and GoldBest events so the counters follow
 * later changes. Both play buttons share OnClickStartBtn: on the very first press it grants
 * starting weapons and opens the tutorial, otherwise it opens the weapon choice screen, and either
 * way it sets infinite mode. A pending restart flag on GameManager makes OnOpen press start by
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MainStartMediator:UIMediator
{

	public GameObject objStartFirst;
	public GameObject objNotFirst;
	public Button armryBtn;
	public Text goldText;
	public Text goldBextText;
	public Button[] startBtn;
	public Button addGoldBtn;
	public Button addGoldBestBtn;
	public Text totalDis;
	public Text totalKillNum;
	public Button toolsBtn;
	public override void BindElement ()
	{
		base.BindElement ();
		objStartFirst = FindComponet<Transform>("Panel_first").gameObject;
		objNotFirst = FindComponet<Transform>("Panel_notFirst").gameObject;
		goldText = FindComponet<Text>("Silver_Num");
		goldBextText = FindComponet<Text>("Gold Num");
		// One play button per panel, first-run and returning; both route to OnClickStartBtn.
		startBtn = new Button[2];
		startBtn[0] = FindComponet<Button>("Play Button_first");
		startBtn[1] = FindComponet<Button>("Play Button_notfirst");
		addGoldBtn = FindComponet<Button>("Btn_addSilver");
		addGoldBestBtn = FindComponet<Button>("Button_addGold");
		totalDis = FindComponet<Text>("Total Distance Num");
		totalKillNum = FindComponet<Text>("Total Kills Num");
		armryBtn = FindComponet<Button>("Armory Button");
		toolsBtn = FindComponet<Button>("Button_AddTools");
		// Only toolsBtn is null-checked; the other lookups are used directly, so those objects
		// must exist in the prefab.
		if(toolsBtn!=null)
		{
			SetBtnFunc(toolsBtn,OnClickToolsBtn);
		}
		// The lambda captures nothing from this screen; the armory is opened with no payload.
		armryBtn.onClick.AddListener(()=>{
				Singleton<UIManager>.Instance.OpenUI("NewArmory_UI","Prefabs/UI/",null,null);
			});
		for(int i=0;i<startBtn.Length;i++)
		{
			SetBtnFunc(startBtn[i],OnClickStartBtn);
		}
	}
	public override void OnOpen ()
	{
		base.OnOpen ();
		goldText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
		goldBextText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
		SetBtnFunc(addGoldBtn, OnClickAddGoldBtn);
		SetBtnFunc(addGoldBestBtn, OnClickAddGoldBestBtn);
		// Lifetime totals are read with GetDataLong, unlike the currencies, which use GetData.
		totalDis.text = SingletonClass<PlayerData>.Instance.GetDataLong(DataType.AllRunDis).ToString();
		totalKillNum.text = SingletonClass<PlayerData>.Instance.GetDataLong(DataType.AllKillNum).ToString();
		// Only the returning-player panel is switched on here; objStartFirst is left in whatever
		// state the prefab has.
		objNotFirst.SetActive(true);
		// The flag is cleared before OnClickStartBtn runs, so the next open of this screen does
		// not start a run again.
		if(SingletonClass<GameManager>.Instance.IsRestartGame)
		{
			SingletonClass<GameManager>.Instance.IsRestartGame = false;
			OnClickStartBtn();
		}
		Umeng.Analytics.Event("Show_Play");
	}
	public override void OnRegister ()
	{
		base.OnRegister ();
		// The event keys are the DataType names as strings; OnUnRegister must remove exactly the
		// same key and handler pairs.
		RegisterEvent(DataType.Gold.ToString(),OnRefreshGold);
		RegisterEvent(DataType.GoldBest.ToString(),OnRefreshGoldBest);
	}
	public override void OnUnRegister ()
	{
		base.OnUnRegister ();
		UnRegisterEvent(DataType.Gold.ToString(),OnRefreshGold);
		UnRegisterEvent(DataType.GoldBest.ToString(),OnRefreshGoldBest);
	}
	void OnRefreshGoldBest(GameEvent e)
	{
		goldBextText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
	}
	void OnRefreshGold(GameEvent e)
	{
		// goldText is null-checked here, while OnRefreshGoldBest writes goldBextText without a
		// check.
		if(goldText!=null)
		{
			goldText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
		}
	}
	void OnClickAddGoldBestBtn()
	{
		Singleton<UIManager>.Instance.OpenUI("Pay_UI","Prefabs/UI/",null,null);
	}
	void OnClickAddGoldBtn()
	{
		Singleton<UIManager>.Instance.OpenUI("Silver_UI","Prefabs/UI/",null,null);
	}
	void OnClickStartBtn()
	{
		// A stored 0 means start has never been pressed; setting it to 1 right after means the
		// pistol and shotgun grant and the tutorial happen once.
		if(SingletonClass<PlayerData>.Instance.GetData(DataType.FirstClickStartBtn)==0)
		{
			SingletonClass<GameManager>.Instance.AddStartWeap(new List<DataType>(){DataType.Pistol,DataType.Shotgun});
			SingletonClass<PlayerData>.Instance.SetData(DataType.FirstClickStartBtn,1);
			Singleton<UIManager>.Instance.OpenUI("Tutorial_UI","Prefabs/UI/",null,null);
		}
		else
		{
			// OpenAgain is passed as OpenUI's fourth argument only here; the tutorial branch
			// passes null.
			Singleton<UIManager>.Instance.OpenUI("Choose_UI","Prefabs/UI/",null,OpenAgain);
		}
		// Set after either screen is opened, so both the first run and later runs play in infinite
		// mode.
		SingletonClass<GameManager>.Instance.gameModel = GameModel.Infinite;
	}
	void OnClickToolsBtn()
	{
		Singleton<UIManager>.Instance.OpenUI("Tools_UI","Prefabs/UI/",null,null);
	}
}
