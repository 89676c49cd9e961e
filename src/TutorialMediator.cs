/*
 * Steps through a five-screen tutorial: page Tutorial_1 has two steps and Tutorial_2 has three.
 * Each Next press shows one step, advances curIndex_part and, after a page's last step, advances
 * curIndex_Obj. Once both pages are done, the Next button gives way to Play, which loads
 * SceneAgent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialMediator : UIMediator
{
	private Button nextBtn;

	private Button Tutorial_Btn_Play;

	private Transform[] tObjs;

	private Transform[] tObj_parts1;

	private Transform[] tObj_parts2;

	private Transform Tutorial_2_BG_Small;

	private int curIndex_Obj;

	private int curIndex_part;

	private Text Tutorial_Progress;
	
	/// <summary>
	/// Count of steps shown so far, used for the progress label.
	/// </summary>
	private int curIndex_G;

    public override void BindElement()
	{
		base.BindElement();
		nextBtn = FindComponet<Button>("Tutorial_Btn_Next");
		SetBtnFunc(nextBtn, OnClickNextBtn);
		Tutorial_Btn_Play = FindComponet<Button>("Tutorial_Btn_Play");
		SetBtnFunc(Tutorial_Btn_Play, OnClickTutorial_Btn_Play);
		tObjs = new Transform[2];
		tObjs[0] = FindComponet<Transform>("Tutorial_1");
		tObjs[1] = FindComponet<Transform>("Tutorial_2");
		tObj_parts1 = new Transform[2];
		tObj_parts1[0] = FindComponet<Transform>("Tutorial_1_Step_1");
		tObj_parts1[1] = FindComponet<Transform>("Tutorial_1_Step_2");
		tObj_parts2 = new Transform[3];
		tObj_parts2[0] = FindComponet<Transform>("Tutorial_2_Step_1");
		tObj_parts2[1] = FindComponet<Transform>("Tutorial_2_Step_2");
		tObj_parts2[2] = FindComponet<Transform>("Tutorial_2_Step_3");
		Tutorial_2_BG_Small = FindComponet<Transform>("Tutorial_2_BG_Small");
        Tutorial_Progress = FindComponet<Text>("Tutorial_Progress");
    }

	public override void OnOpen()
	{
        base.OnOpen();
        curIndex_Obj = 0;
		curIndex_part = 0;
		curIndex_G = 0;
		nextBtn.gameObject.SetActive(true);
		Tutorial_Btn_Play.gameObject.SetActive(false);
		// Shows the first step at once, so the label reads 1/5 on open.
		OnClickNextBtn();
		// The page-one path never touches the small background, so it is reset here.
		Tutorial_2_BG_Small.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Trace from OnOpen: presses 1–2 show Tutorial_1 steps 1–2, and presses 3–5 show Tutorial_2
	/// steps 1–3. On press 5, curIndex_part reaches 3, the small background appears, curIndex_Obj
	/// becomes 2 and Play replaces Next.
	/// </summary>
	private void OnClickNextBtn()
	{
		if (curIndex_Obj == 0)
		{
			for (int i = 0; i < tObj_parts1.Length; i++)
			{
				tObj_parts1[i].gameObject.SetActive(curIndex_part == i);
			}
			for (int j = 0; j < tObjs.Length; j++)
			{
				tObjs[j].gameObject.SetActive(curIndex_Obj == j);
			}
			curIndex_part++;
			if (curIndex_part >= 2)
			{
				curIndex_Obj++;
				curIndex_part = 0;
			}
		}
		else if (curIndex_Obj == 1)
		{
			for (int k = 0; k < tObj_parts2.Length; k++)
			{
				tObj_parts2[k].gameObject.SetActive(curIndex_part == k);
			}
			for (int l = 0; l < tObjs.Length; l++)
			{
				tObjs[l].gameObject.SetActive(curIndex_Obj == l);
			}
			curIndex_part++;
			Tutorial_2_BG_Small.gameObject.SetActive(curIndex_part == 3);
			if (curIndex_part >= 3)
			{
				curIndex_Obj++;
				curIndex_part = 0;
			}
		}
		curIndex_G++;
		// Clamped to 1..5, so the label stays in range.
		Tutorial_Progress.text = string.Format("{0}/{1}", Mathf.Clamp(curIndex_G, 1, 5), 5);
		if (curIndex_Obj >= 2)
		{
			ShowPlayBtn();
		}
	}

	private void ShowPlayBtn()
	{
		nextBtn.gameObject.SetActive(false);
		Tutorial_Btn_Play.gameObject.SetActive(true);
	}
	
	private void OnClickTutorial_Btn_Play()
	{
		OnComplete();
	}

	private void OnComplete()
	{
        // Loads asynchronously; nothing here waits for the load to finish.
        SceneManager.LoadSceneAsync("SceneAgent");
    }
}
