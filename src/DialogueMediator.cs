/*
 * Plays a scripted conversation passed in through Tag as a list of C_Dialogue lines plus a
 * conversation id. Each line appears with a typewriter effect in one of two speaker boxes. Control
 * loops ShowDialogue → StartShowDialogue → OnTypeWriterCompleted → a delayed ShowNext, which moves
 * curDiaIndex forward; clicks and auto mode feed the same loop. ShowDialogue cancels any pending
 * ShowNext, so an early click does not leave a second timer running. Going past the last line, or
 * confirming skip, closes the screen through OnPlayEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueMediator : UIMediator
{
    /// <summary>
    /// Number of speaker boxes, found as Di_0 and Di_1; each line's pos picks one, so pos must be
    /// below this.
    /// </summary>
    int num = 2;
    DialogueItem[] dialogueItems;

    Button Button_skip;
    Button Button_auto;

    Transform Btn_Auto_OFF;
    Transform Btn_Auto_ON;
    List<C_Dialogue> datas;
    int curDiaIndex;
    int curID;
    DialogueItem curItemDialogue;
    bool isAutoPlay;
    /// <summary>
    /// Makes the skip-offered analytics event fire at most once per opening.
    /// </summary>
    bool isCanJump;

    /// <summary>
    /// Button_auto sits at skipVec3 when the skip button is hidden, and at autoVec3 when it is
    /// shown.
    /// </summary>
    Vector3 skipVec3 = new Vector3(-140, -77, 0);
    Vector3 autoVec3 = new Vector3(-320, -80, 0);

    public override void BindElement()
    {
        base.BindElement();
        dialogueItems = new DialogueItem[num];
        for (int i = 0; i < num; i++)
        {
            dialogueItems[i] = FindComponet<DialogueItem>("Di_" + i);
            SetBtnFunc(dialogueItems[i].btn, OnClickNext);
        }

        Button_skip = FindComponet<Button>("Button_skip");
        Button_auto = FindComponet<Button>("Button_auto");

        SetBtnFunc(Button_skip, OnClickSkip);
        SetBtnFunc(Button_auto, OnClickAuto);
        Button_skip.gameObject.SetActive(false);

        Btn_Auto_ON = FindComponet<Transform>("Btn_Auto_ON");
        Btn_Auto_OFF = FindComponet<Transform>("Btn_Auto_OFF");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Tag must be an object array holding the line list and then the conversation id as an
        // int.
        object[] objs = Tag as object[];
        datas = objs[0] as List<C_Dialogue>;
        curID = (int)objs[1];
        curDiaIndex = 0;

        isAutoPlay = false;
        isCanJump = false;
        Btn_Auto_ON.gameObject.SetActive(false);
        Btn_Auto_OFF.gameObject.SetActive(true);
        ShowDialogue();
    }

    void ShowDialogue()
    {
        CancelInvoke("ShowNext");
        if (curDiaIndex >= datas.Count)
        {
            OnPlayEnd();
        }
        else
        {
            if (curItemDialogue != null)
                curItemDialogue.gameObject.SetActive(false);

            if (curID == 3 && curDiaIndex == 3)
            {
                var myname = SingletonClass<PlayerData>.Instance.GetData(DataType.MyName.ToString(), string.Empty);
                if (string.IsNullOrEmpty(myname))
                {
                    Singleton<UIManager>.Instance.OpenUI("ChangeName_UI", "Prefabs/UI/", new object[] { 1 }, StartShowDialogue);
                }
                else
                {
                    StartShowDialogue();
                }
            }
            else
            {
                StartShowDialogue();
            }

        }
    }

    void StartShowDialogue()
    {
        C_Dialogue curDialogue = datas[curDiaIndex];

        for (int i = 0; i < num; i++)
        {
            dialogueItems[i].gameObject.SetActive(i == curDialogue.pos);
        }

        curItemDialogue = dialogueItems[curDialogue.pos];
        curItemDialogue.nextObj.SetActive(false);

        var myname = SingletonClass<PlayerData>.Instance.GetData(DataType.MyName.ToString(), string.Empty);

        // Replaces %n in the speaker name and the text with the saved name, or with an empty
        // string when none is saved.
        curItemDialogue.text_Name.text = SingletonClass<GameManager>.Instance.GetText(curDialogue.nameIndex).Replace("%n", myname);
        curItemDialogue.typeWriter_Desc.ToPrinter(SingletonClass<GameManager>.Instance.GetText(curDialogue.conIndex).Replace("%n", myname), OnTypeWriterCompleted);

        // 开启跳过
        Button_skip.gameObject.SetActive(curDialogue.jump == 1);

        // 开局动画
        if (curDialogue.jump == 1)
        {
            if (!isCanJump)
            {
                isCanJump = true;
                Umeng.Analytics.Event("St_Jump_Story", "0");
            }
            Button_auto.transform.localPosition = autoVec3;
        }
        else
            Button_auto.transform.localPosition = skipVec3;
    }

    void OnTypeWriterCompleted()
    {
        // In auto mode the next line comes 1 second after typing ends. Otherwise the next marker
        // is shown, and the line still moves on by itself after 5 seconds.
        if (isAutoPlay)
        {
            Invoke("ShowNext", 1);
        }
        else
        {
            curItemDialogue.nextObj.SetActive(true);
            Invoke("ShowNext", 5);
        }
    }

    void ShowNext()
    {
        curDiaIndex++;
        ShowDialogue();
    }

    void OnClickSkip()
    {
        Singleton<UIManager>.Instance.OpenUI("Window_UI", "Prefabs/UI/", new object[] { 1 },OnSureSkip);
    }

    void OnSureSkip()
    {
        OnPlayEnd();
        Umeng.Analytics.Event("St_Jump_Story", "1");
    }

    void OnClickAuto()
    {
        isAutoPlay = !isAutoPlay;

        // Turning auto on after the text has finished moves on at once, because the completion
        // callback has already scheduled the slower 5 second step.
        if (isAutoPlay && !curItemDialogue.typeWriter_Desc.isWriting)
        {
            ShowNext();
        }
        Btn_Auto_ON.gameObject.SetActive(isAutoPlay);
        Btn_Auto_OFF.gameObject.SetActive(!isAutoPlay);
    }

    void OnClickNext()
    {

        // The next marker doubles as a finished flag: the first click ends the typing, and a click
        // after the marker shows stops the writer and moves on.
        if (!curItemDialogue.nextObj.activeSelf)
        {
            curItemDialogue.typeWriter_Desc.EndWrite();
        }
        else
        {
            curItemDialogue.typeWriter_Desc.StopAll();
            ShowNext();
        }
    }

    void OnPlayEnd()
    {
        // Cancels the pending step and stops the writer before closing, so nothing moves the
        // conversation on after the screen closes.
        CancelInvoke("ShowNext");
        if (curItemDialogue != null)
            curItemDialogue.typeWriter_Desc.StopAll();
        ToCloseMenu();
        PlayOnCloseAction();
    }
}
