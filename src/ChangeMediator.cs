/*
 * Name-entry dialog that saves the player's name. OnOpen reads a panel selector from Tag's first
 * element and pre-fills the input with the saved MyName or defName. Both OK buttons run OnClickOk,
 * which validates, saves, closes and runs the close action; cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeMediator : UIMediator
{
    private Transform Story_Panel;
    private Transform Option_Panel;
    private Button Button_OK_op;
    private Button Button_Cancel_op;

    private Button btn_ok;
    InputField inputF;
    Text Placeholder;

    /// <summary>
    /// Default name used when no MyName value is saved.
    /// </summary>
    string defName = "Michael";

    public override void BindElement()
    {
        base.BindElement();
        this.Story_Panel = base.FindComponet<Transform>("Story_Panel");
        this.Option_Panel = base.FindComponet<Transform>("Option_Panel");
        this.Button_OK_op = base.FindComponet<Button>("Button_OK_op");
        this.Button_Cancel_op = base.FindComponet<Button>("Button_Cancel_op");
        this.SetBtnFunc(this.Button_OK_op, new UnityEngine.Events.UnityAction(this.OnClickOk), true);
        this.SetBtnFunc(this.Button_Cancel_op, new UnityEngine.Events.UnityAction(this.OnClickCancel), true);

        this.btn_ok = base.FindComponet<Button>("Button_OK");
        this.SetBtnFunc(this.btn_ok, new UnityEngine.Events.UnityAction(this.OnClickOk), true);
        this.inputF = base.FindComponet<InputField>("InputField");
        this.Placeholder = base.FindComponet<Text>("Placeholder");
    }
    public override void OnOpen()
    {
        base.OnOpen();

        // Tag must be an object[] whose first element is a boxed int; 1 shows Story_Panel, 2
        // Option_Panel, any other value hides both.
        object[] os = Tag as object[];
        int index = (int)os[0];
        Story_Panel.gameObject.SetActive(index == 1);
        Option_Panel.gameObject.SetActive(index == 2);

        this.inputF.text = PlayerData.Instance.HasKey(DataType.MyName.ToString()) ? PlayerData.Instance.GetData(DataType.MyName.ToString(), defName) : defName;
    }
    private void OnClickOk()
    {
        string name = inputF.text;
        // Names over 10 characters are rejected; exactly 10 is accepted.
        if (name.Length > 10)
        {
            UIManager.Instance.ShowTips("Please enter a character with a length of less than 10 ");
            return;
        }
        // Both CommonTools checks must pass; saving and PlayOnCloseAction happen only for valid
        // input.
        bool isVaildCharacter = CommonTools.VaildCharacter(name)&&CommonTools.IsNotAllEmpty(name);

        if (!isVaildCharacter)
        {
            UIManager.Instance.ShowTips("Please remove the unlawful characters");
            return;
        }
        PlayerData.Instance.SetData(DataType.MyName, name);
        ToCloseMenu();
        PlayOnCloseAction();
    }
    private void OnClickCancel()
    {
        this.ToCloseMenu();
    }
}
