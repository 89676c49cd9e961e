// Stand-in for the phone's native bridge (NativeCaller): Flurry events are recorded in ServiceLog;
// billing answers at once, the way the phone does, by message to the object named "StoreKitManager".
// There is no store here, so every purchase and restore answers unpaid (productPurchaseFailed).
using UnityEngine;

public static class NativeCaller
{
    static bool answerPaid;
    static string lastProductId = "";

    /// <summary>
    /// Test-only: makes billing answer paid (productPurchaseAwaitingConfirmation) or, with false,
    /// unpaid again. Nothing in the game or the host calls this.
    /// </summary>
    public static void AnswerPaidForTest(bool paid)
    {
        answerPaid = paid;
    }

    public static void SendEvent(string eventName)
    {
        ServiceLog.Record("Flurry", "event " + eventName);
    }

    public static void SendEventParam(string eventName, string param)
    {
        ServiceLog.Record("Flurry", "event " + eventName + " = " + param);
    }

    public static void InitPayment(string key)
    {
        ServiceLog.Record("Billing", "init");
    }

    public static void GetServerProductIds()
    {
        ServiceLog.Record("Billing", "product ids asked");
        Answer("productsRequestDidFail", "no store on this device");
    }

    public static void BuyProduct(string productId, string md5)
    {
        lastProductId = productId ?? "";
        ServiceLog.Record("Billing", "buy " + productId + (answerPaid ? " paid" : " unpaid"));
        AnswerPurchase("purchase not paid");
    }

    /// <summary>Restores the last product asked for (paid only in a test).</summary>
    public static void RestoreProducts()
    {
        ServiceLog.Record("Billing", "restore" + (answerPaid ? " paid" : " unpaid"));
        AnswerPurchase("nothing to restore");
    }

    public static void TransitionFinish()
    {
        ServiceLog.Record("Billing", "transaction finished");
    }

    static void AnswerPurchase(string unpaidError)
    {
        if (answerPaid)
        {
            Answer("productPurchaseAwaitingConfirmation", "{\"productId\":\"" + lastProductId + "\"}");
        }
        else
        {
            Answer("productPurchaseFailed", unpaidError);
        }
    }

    static void Answer(string method, string value)
    {
        GameObject receiver = GameObject.Find("StoreKitManager");
        if (receiver == null)
        {
            ServiceLog.Record("Billing", "no StoreKitManager to answer " + method);
            return;
        }
        receiver.SendMessage(method, value);
    }
}
