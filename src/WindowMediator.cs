/*
 * Shows a modal dialog whose title, message and button labels come from a WindowTips row chosen by
 * the int in Tag[0]. A lightRight of -1 selects the single-button layout; any other value selects
 * the two-button layout. A lightLeft or lightRight of 1 turns on that button's highlight. Opening
 * sets Time.timeScale to 0, which pauses time-scaled updates, and either button sets it back to 1.
 * Only the confirm buttons run the close action.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class WindowMediator : UIMediator
{

    private Text Window_Title;
    private Text Window_Dialog;

    private Transform Window_Single;
    private Transform Window_Double;

    private WindowItem Window_Single_Btn_YES;

    private WindowItem Window_Double_Btn_YES;
    private WindowItem Window_Double_Btn_NO;

    public WindowMediator()
        : base()
    {

    }

    public override void BindElement()
    {
        base.BindElement();

        Window_Title = FindComponet<Text>("Window_Title");
        Window_Dialog = FindComponet<Text>("Window_Dialog");

        Window_Single = FindComponet<Transform>("Window_Single");
        Window_Double = FindComponet<Transform>("Window_Double");

        Window_Single_Btn_YES = FindComponet<WindowItem>("Window_Single_Btn_YES");

        Window_Double_Btn_YES = FindComponet<WindowItem>("Window_Double_Btn_YES");
        Window_Double_Btn_NO = FindComponet<WindowItem>("Window_Double_Btn_NO");

        SetBtnFunc(Window_Single_Btn_YES.btn, OnClickOk, true);

        SetBtnFunc(Window_Double_Btn_YES.btn, OnClickOk, true);
        SetBtnFunc(Window_Double_Btn_NO.btn, OnClickCancel, true);
    }

    public override void OnOpen()
    {
        base.OnOpen();

        object[] objs = this.Tag as object[];
        int windowTypeInt = (int)objs[0];

        WindowTips wins = CSVDataInfo.GetWindowTips(windowTypeInt);

        // A titleIndex of -1 means no title, so the text is cleared instead of keeping a previous
        // dialog's title.
        if (wins.titleIndex == -1)
        {
            Window_Title.text = string.Empty;
        }
        else
        {
            Window_Title.text = SingletonClass<GameManager>.Instance.GetText(wins.titleIndex);
        }
        Window_Dialog.text = SingletonClass<GameManager>.Instance.GetText(wins.conIndex);

        if (wins.lightRight == -1)
        {
            Window_Single.gameObject.SetActive(true);
            Window_Double.gameObject.SetActive(false);

            // The single button takes the left text entry and the left highlight.
            Window_Single_Btn_YES.text.text = SingletonClass<GameManager>.Instance.GetText(wins.leftIndex);
            Window_Single_Btn_YES.highlight.gameObject.SetActive(wins.lightLeft == 1);
        }
        else
        {
            Window_Single.gameObject.SetActive(false);
            Window_Double.gameObject.SetActive(true);

            // In the two-button layout, YES uses the right text and highlight and NO uses the left
            // ones.
            Window_Double_Btn_YES.text.text = SingletonClass<GameManager>.Instance.GetText(wins.rightIndex);
            Window_Double_Btn_YES.highlight.gameObject.SetActive(wins.lightRight == 1);

            Window_Double_Btn_NO.text.text = SingletonClass<GameManager>.Instance.GetText(wins.leftIndex);
            Window_Double_Btn_NO.highlight.gameObject.SetActive(wins.lightLeft == 1);
        }


        Time.timeScale = 0;
    }

    void OnClickOk()
    {
        // PlayOnCloseAction runs before timeScale is set back to 1, so it still sees the paused
        // scale.
        ToCloseMenu();
        PlayOnCloseAction();
        Time.timeScale = 1;
    }

    void OnClickCancel()
    {
        ToCloseMenu();
        Time.timeScale = 1;
    }
}
