using UnityEngine;

/// <summary>
/// In-app purchases: Buy and RestoreBuy go to the billing bridge, whose answer comes back through
/// StoreKitManager as PayBackSucess or PayBackError. Success sends "OnPaySuccess" (data = the
/// PayType as int) or "OnRestoreSuccess".
/// </summary>
public class PaymentManager : SingletonClass<PaymentManager>
{
    /// <summary>
    /// Whether StoreKitManager sets up native payment.
    /// </summary>
    public static bool isOnPay = true;

    bool isPaying;
    PayType payType;
    bool isRestoring;

    /// <summary>
    /// The product id is the PayType name.
    /// </summary>
    public void Buy(PayType type)
    {
        payType = type;
        isPaying = true;
        isRestoring = false;
        StoreKitManager.AddPayment(type.ToString());
    }

    public void RestoreBuy()
    {
        isPaying = false;
        isRestoring = true;
        NativeCaller.RestoreProducts();
    }

    /// <summary>
    /// A confirmation with nothing pending sends nothing.
    /// </summary>
    public void PayBackSucess()
    {
        if (isRestoring)
        {
            isRestoring = false;
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = EventNames.OnRestoreSuccess });
        }
        else if (isPaying)
        {
            isPaying = false;
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = EventNames.OnPaySuccess, data = (int)payType });
        }
        else
        {
            Debug.Log("PayBackSucess with no pending purchase");
        }
    }

    public void PayBackError(string error)
    {
        Debug.Log("PayBackError = " + error);
        isPaying = false;
        isRestoring = false;
    }
}
