/*
 * Offers a one-off purchase and applies its reward when the payment event comes back. The buy
 * button only starts a Pay5 purchase, and the reward is granted in OnPaySuccess, which ignores
 * payment events of other kinds. OnPaySuccess marks the gift as bought and then either unlocks
 * AK47 at level 1 or, if it is already unlocked, gives GoldBest equal to its price plus its
 * turnFragment fragments and opens a popup. Either a successful payment or a restore closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftMediator : UIMediator
{
    private Button g1stCharge_Buy_Btn;

    private Button backBtn;

    public GiftMediator()
    {

    }

    public override void BindElement()
    {
        base.BindElement();
        g1stCharge_Buy_Btn = FindComponet<Button>("1stCharge_Buy_Btn");
        SetBtnFunc(g1stCharge_Buy_Btn, OnClick_g1stCharge_Buy_Btn);
        backBtn = FindComponet<Button>("1stCharge_Back_Btn");
        SetBtnFunc(backBtn, OnClickBtn);
    }

    public override void OnOpen()
    {
        base.OnOpen();
    }

    /// <summary>
    /// Both handlers are added here and removed in OnUnRegister under the same names, with the same
    /// delegates.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("OnPaySuccess", OnPaySuccess);
        RegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("OnPaySuccess", OnPaySuccess);
        UnRegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    private void OnClick_g1stCharge_Buy_Btn()
    {
        PaymentManager.Instance.Buy(PayType.Pay5);
    }

    private void OnRestoreSuccess(GameEvent e)
    {
        ToCloseMenu();
    }

    private void OnPaySuccess(GameEvent e)
    {
        // Events that carry no data are ignored, and payments of another type fall through without
        // closing the panel.
        if (e.data != null)
        {
            var payType = (int)e.data;
            if (payType == (int)PayType.Pay5)
            {
                //----设置已购买----
                SingletonClass<PlayerData>.Instance.SetData(DataType.Gift, 1);

                // An already unlocked AK47 cannot be unlocked again, so this branch turns the
                // reward into gold and fragments instead.
                if (SingletonClass<PlayerData>.Instance.IsUnLockWeap(DataType.AK47))
                {
                    //发送黄金
                    WeapInfo wi = CSVDataInfo.GetWeapInfo((int)DataType.AK47);
                    SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, (int)wi.price);
                    //增加碎片
                    var weapData = SingletonClass<PlayerData>.Instance.GetWeapData(DataType.AK47);
                    weapData.fragmentCount += (int)wi.turnFragment;
                    SingletonClass<PlayerData>.Instance.SetWeapData(weapData);
                    //打开获得弹框
                    Singleton<UIManager>.Instance.OpenUI("GETWP_UI", "Prefabs/UI/", new object[] { WeapPopUpMediator.PopUpType.resolve, wi.id });
                }
                else
                {
                    //直接解锁
                    WeapData data = new WeapData();
                    data.key = DataType.AK47.ToString();
                    data.lvl = 1;
                    SingletonClass<PlayerData>.Instance.SetWeapData(data);
                }

                ToCloseMenu();

                Umeng.Analytics.Event("BuyGift");
            }
        }
    }

    private void OnClickBtn()
    {
        ToCloseMenu();
    }
}
