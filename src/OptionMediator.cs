/*
 * Shows the options screen: toggles for music, sound and push notifications, a language cycler and
 * a change-name entry. Each toggle reads its stored flag from PlayerData with a default of 1,
 * flips it between 0 and 1, saves it and swaps its on and off pictures; music and sound also set
 * the SoundManager volume to 0 or 1. OnOpen only redraws the pictures and the language text from
 * stored state and does not set any volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class OptionMediator : UIMediator
{
	public Button pause_back, pause_language, pause_music, pause_sound;
	public Text Language_Select_Text;
	public Transform Music_OFF;
	public Transform Music_Pic;
	public Transform Sound_OFF;
	public Transform Sound_Pic;
	private Button Change_Name;

	public override void BindElement ()
	{
		base.BindElement ();
		#region í¨²áUIÎª°ó¶¨²ãÃ¾¾ÙÃèÊö
		pause_back = FindComponet<Button>("Option_Back_Button");
		pause_language = FindComponet<Button>("Language_Select");
		pause_music = FindComponet<Button>("Music_Vol_Setting");
		pause_sound = FindComponet<Button>("Sound_Vol_Setting");

		Music_OFF = FindComponet<Transform>("Music_OFF");
		Music_Pic = FindComponet<Transform>("Music_Pic");
		Sound_OFF = FindComponet<Transform>("Sound_OFF");
		Sound_Pic = FindComponet<Transform>("Sound_Pic");

		Language_Select_Text = FindComponet<Text>("Option_Language_Select_Text");

		SetBtnFunc(pause_back,OnClickSettingBtn_Back);
		SetBtnFunc(pause_language,OnClickPause_Langauge);
		SetBtnFunc(pause_music,OnClickPause_Music);
		SetBtnFunc(pause_sound,OnClickPause_Sound);

		pushBtn = FindComponet<Button>("Push_Setting");
		pushOn = FindComponet<Transform>("Push_Pic");
		pushOff = FindComponet<Transform>("Push_OFF");
		SetBtnFunc(pushBtn,OnClickPushBtn);

		Change_Name = FindComponet<Button>("Change_Name");
		SetBtnFunc(Change_Name,OnClickChangeName);
		#endregion

	}
	public override void OnOpen ()
	{
		base.OnOpen ();
		// The default of 1 makes a missing setting count as on, and any nonzero value counts as
		// on.
		SetSoundState(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound,1) != 0);
		SetMusicState(SingletonClass<PlayerData>.Instance.GetData(DataType.Music,1) != 0);
		// Language values start at 1 while languageTexts is zero-based, hence the minus one.
		Language_Select_Text.text = PlayerData.languageTexts[(int)SingletonClass<GameManager>.Instance.curLanguageType-1];
		int pushValue = SingletonClass<PlayerData>.Instance.GetData(DataType.PushOn,1);
		// Only exact 0 or 1 shows a picture; any other stored value shows neither.
		pushOff.gameObject.SetActive(pushValue==0);
		pushOn.gameObject.SetActive(pushValue==1);
		Umeng.Analytics.Event("Show_Option");
	}
	void OnClickPushBtn()
	{
		int value = SingletonClass<PlayerData>.Instance.GetData(DataType.PushOn,1);
		// 0 becomes 1 and any other value becomes 0, so the stored flag ends up as 0 or 1.
		if(value == 0)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}
		SingletonClass<PlayerData>.Instance.SetData(DataType.PushOn,value);
		pushOff.gameObject.SetActive(value == 0);
		pushOn.gameObject.SetActive(value==1);
	}
	void OnClickSettingBtn()
	{

	}

	void OnClickSettingBtn_Back()
	{
		ToCloseMenu();
		PlayOnCloseAction();
	}

	void OnClickPause_Langauge()
	{
		int next = (int)SingletonClass<GameManager>.Instance.curLanguageType;
		next = next+1;
		// Cycles through 1 to 7: from 7, next becomes 8 and wraps to 1.
		if(next>=8)
		{
			next = 1;
		}
		// Only GameManager's language field and this label change here; no event is raised.
		SingletonClass<GameManager>.Instance.curLanguageType = (LanguageType)next;
		Language_Select_Text.text = PlayerData.languageTexts[next-1];
	}
	void OnClickChangeName()
	{
		// The change-name screen receives 2 in its object[] payload.
		Singleton<UIManager>.Instance.OpenUI("ChangeName_UI","Prefabs/UI/",new object[]{2},null);
	}
	void OnClickPause_Music()
	{
		int value = SingletonClass<PlayerData>.Instance.GetData(DataType.Music,1);
		// Any nonzero stored value counts as on, so this press turns music off and saves 0.
		if(value !=  0)
		{
			SingletonClass<PlayerData>.Instance.SetData(DataType.Music, 0);
			SetMusicState(false);
			Singleton<SoundManager>.Instance.SetVolume_Music(0.0f);
		}
		else
		{
			SingletonClass<PlayerData>.Instance.SetData(DataType.Music, 1);
			SetMusicState(true);
			Singleton<SoundManager>.Instance.SetVolume_Music(1.0f);
		}

	}
	void OnClickPause_Sound()
	{
		int value = SingletonClass<PlayerData>.Instance.GetData(DataType.Sound,1);
		if(value != 0)
		{
			SingletonClass<PlayerData>.Instance.SetData(DataType.Sound, 0);
			SetSoundState(false);
			Singleton<SoundManager>.Instance.SetVolume_Sound(0.0f);
		}
		else
		{
			SingletonClass<PlayerData>.Instance.SetData(DataType.Sound, 1);
			SetSoundState(true);
			Singleton<SoundManager>.Instance.SetVolume_Sound(1.0f);
		}

	}
	private void SetMusicState(bool state)
	{
		Music_OFF.gameObject.SetActive(!state);
		Music_Pic.gameObject.SetActive(state);
	}

	private void SetSoundState(bool state)
	{
		Sound_OFF.gameObject.SetActive(!state);
		Sound_Pic.gameObject.SetActive(state);
	}

	Button pushBtn;
	Transform pushOn,pushOff;
}
