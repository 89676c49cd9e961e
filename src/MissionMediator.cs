/*
 * Shows the briefing for one level before it starts. OnOpen expects Tag to hold the chapter id and
 * level id, loads the matching rows from CSVDataInfo, fills the title, description and safe-house
 * distance, then ShowTaskItem lists one row per task group, marked done or open from the player's
 * saved progress. Next opens the weapon choice screen and starts the level in Lvl mode; Back
 * closes the screen. For new users a guide overlay opens a tenth of a second after the screen,
 * pointing first at the task image and, once that is clicked, at the Next button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MissionMediator : UIMediator
{
	private Text Mission_Ch;
	private Text Mission_Ep;
	private TaskItem Mission_Task;
	private GridLayoutGroup missionGrid;
	private Text Mission_Task_Title_2_Dcp;
	private Text Mission_Safe_Num;

	private Button Mission_Btn_Next;
	private Button Mission_Btn_Back;

	private int chapterID;
	private int lvlID;

	private C_Chapter chapter;
	private C_LVL clvl;
	private List<C_TaskGroup> taskGroups;
	private List<TaskItem> taskItems = new List<TaskItem>();
	public override void BindElement ()
	{
		base.BindElement ();
		Mission_Ch = FindComponet<Text>("Mission_Ch");
		Mission_Ep = FindComponet<Text>("Mission_Ep");
		Mission_Task = FindComponet<TaskItem>("Mission_Task");
		missionGrid = FindComponet<GridLayoutGroup>("Panel_Grid");
		Mission_Btn_Next = FindComponet<Button>("Mission_Btn_Next");
		SetBtnFunc(Mission_Btn_Next,OnClickMission_Btn_Next);
		Mission_Btn_Back = FindComponet<Button>("Mission_Btn_Back");
		SetBtnFunc(Mission_Btn_Back,OnClickMission_Btn_Back);
		Mission_Task_Title_2_Dcp = FindComponet<Text>("Mission_Task_Title_2_Dcp");
		Mission_Safe_Num = FindComponet<Text>("Mission_Safe_Num");
		Guid_TaskImageBtn = FindComponet<Button>("Guid_TaskImageBtn");
		SetBtnFunc(Guid_TaskImageBtn,OnClickGuid_TaskImageBtn);
	}
	public override void OnOpen ()
	{
		base.OnOpen ();
		// Tag must be an object[] holding two boxed ints, chapter id then level id; a null Tag or
		// other type makes the next line throw.
		object[] objs = Tag as object[];
		chapterID = (int)objs[0];
		lvlID = (int)objs[1];
		chapter = CSVDataInfo.GetChapter(chapterID);
		clvl = CSVDataInfo.GetC_LVL(lvlID);
		// Example: chapterID 0 and lvlID 7 give "1 - 3", since the shown level number is lvlID
		// modulo 5 plus one, counting levels in groups of five.
		Mission_Ch.text = SingletonClass<GameManager>.Instance.GetText(289)+(chapterID+1)+" - "+(lvlID%5+1);
		Mission_Ep.text = SingletonClass<GameManager>.Instance.GetText(clvl.nameIndex);
		taskGroups = CSVDataInfo.GetTaskGroups(clvl.taskGroupID);
		// The template row stays hidden; ShowTaskItem shows clones of it instead.
		Mission_Task.gameObject.SetActive(false);
		Mission_Task_Title_2_Dcp.text = SingletonClass<GameManager>.Instance.GetText(clvl.descIndex);
		Mission_Safe_Num.text = clvl.houseDis.ToString()+SingletonClass<GameManager>.Instance.GetText(2);
		ShowTaskItem();
		// Invoke calls DelayShow by its string name, so renaming that method silently stops the
		// delayed guide.
		Invoke("DelayShow",0.1f);
	}
	void DelayShow()
	{
		if(SingletonClass<GameManager>.Instance.IsNewUser18())
		{
			Guid_TaskImageBtn.gameObject.SetActive(true);
			// The guide receives the task image's target graphic and two ints in an object[].
			Singleton<UIManager>.Instance.OpenUI("Guide_UI","Prefabs/UI/",new object[]{Guid_TaskImageBtn.targetGraphic,2,2},null);
		}
	}
	void ShowTaskItem()
	{
		// Every pooled row is hidden first, so rows left over from a level with more task groups
		// do not stay visible.
		for(int j=0;j<taskItems.Count;j++)
		{
			taskItems[j].gameObject.SetActive(false);
		}
		int count = taskGroups.Count;
		for(int i=0;i < count;i++)
		{
			// Rows are cloned only when the pool is too small and are reused on later opens; none
			// are destroyed here.
			if(i>=taskItems.Count)
			{
				TaskItem item = Instantiate(Mission_Task);
				item.transform.SetParent(Mission_Task.transform.parent);
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				taskItems.Add(item);
			}
			// Progress is looked up by level id and by the group's requireID cast to
			// RequrementType.
			TaskProcess pro = SingletonClass<PlayerData>.Instance.GetTaskProcess(clvl.id,(RequrementType)taskGroups[i].requireID);
			C_Require cReq = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
			if(pro.complete == 1)
			{
				taskItems[i].onObj.SetActive(true);
				taskItems[i].OffObj.SetActive(false);
				// In the localized requirement text, %d becomes the target count and %e the target
				// time.
				taskItems[i].descOn.text = SingletonClass<GameManager>.Instance.GetText(cReq.nameIndex).Replace("%d",taskGroups[i].targetNum.ToString()).Replace("%e",taskGroups[i].targetTime.ToString());
			}
			else
			{
				taskItems[i].onObj.SetActive(false);
				taskItems[i].OffObj.SetActive(true);
				taskItems[i].descOff.text = SingletonClass<GameManager>.Instance.GetText(cReq.nameIndex).Replace("%d",taskGroups[i].targetNum.ToString()).Replace("%e",taskGroups[i].targetTime.ToString());
				// The gold reward is only filled in on unfinished tasks.
				taskItems[i].addGoldText.text = taskGroups[i].gold.ToString();
			}
			taskItems[i].gameObject.SetActive(true);
		}
	}
	public override void OnRegister ()
	{
		base.OnRegister ();
	}
	public override void OnUnRegister ()
	{
		base.OnUnRegister ();
	}
	void OnClickMission_Btn_Next()
	{
		Singleton<UIManager>.Instance.OpenUI("Choose_UI","Prefabs/UI/",null,null);
		// The level is started after Choose_UI is opened, and the mode is set last.
		SingletonClass<GameManager>.Instance.StartLVL(chapterID,lvlID);
		SingletonClass<GameManager>.Instance.gameModel = GameModel.Lvl;
	}
	void OnClickMission_Btn_Back()
	{
		ToCloseMenu();
		PlayOnCloseAction();
	}
	Button Guid_TaskImageBtn;
	void OnClickGuid_TaskImageBtn()
	{
		if(SingletonClass<GameManager>.Instance.IsNewUser18())
		{
			// Second guide step: it now points at the Next button, with different ints than the
			// first step.
			Singleton<UIManager>.Instance.OpenUI("Guide_UI","Prefabs/UI/",new object[]{Mission_Btn_Next.targetGraphic,3,2},null);
		}
	}
}
