/*
 * Connects in-app purchases to native code through one persistent object. On start it initialises
 * payment with a key and asks for the server's product ids. AddPayment starts a purchase, and the
 * receive methods take string results back. A purchase awaiting confirmation is finished natively
 * and reported to PaymentManager as success, while a failure passes its error on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class StoreKitManager : MonoBehaviour
{
    static bool isExist;
    string pkey = "YOUR_BASE64_PUBLIC_KEY";

    private void Awake()
    {
        if (isExist)
        {
            Destroy(this.gameObject);
            return;
        }

        // The static flag outlives scene loads, so later copies destroy themselves in the check
        // above.
        isExist = true;

        DontDestroyOnLoad(this.gameObject);
        this.gameObject.name = this.GetType().ToString();

    }

    IEnumerator Start()
    {
        if (!Application.isEditor)
        {
            // Initialisation runs only outside the editor and when PaymentManager.isOnPay is set,
            // and product ids are requested 0.04 seconds after it.
            if (PaymentManager.isOnPay)
            {
                NativeCaller.InitPayment(pkey);

                yield return new WaitForSeconds(0.04f);

                NativeCaller.GetServerProductIds();
            }
        }

        yield return null;
    }

    #region Receive message 
    public void productPurchaseAwaitingConfirmation(string json)
    {
        Debug.Log("productPurchaseAwaitingConfirmation = " + json);
        FinishTransaction();

    }
    public void productPurchaseNeedRetry(string error)
    {
    }

    public void productPurchaseFailed(string error)
    {
        Debug.Log("productPurchaseFailed = " + error);
        PaymentManager.Instance.PayBackError(error);
    }


    public void productsReceived(string json)
    {
        Debug.Log("productsReceived = " + json);
    }

    public void productsRequestDidFail(string error)
    {
        Debug.Log("productsRequestDidFail = " + error);
    }

    #endregion

    #region Public methods

    public static void RequestProducts(string[] ids)
    {
        Debug.Log("RequestProducts = " + ids.Length);
    }


    #endregion

    #region Private methods

    public static void AddPayment(string productId)
    {
        if (!Application.isEditor)
        {
            // Sends the id with an MD5 of its bytes in the platform default encoding.
            string md5 = GameUtil.SysUtil.GetMD5(System.Text.Encoding.Default.GetBytes(productId));
            NativeCaller.BuyProduct(productId, md5);

        }
    }

    public static void FinishTransaction()
    {
        Debug.Log("Finish transaction");

        NativeCaller.TransitionFinish();
        PaymentManager.Instance.PayBackSucess();
    }


    #endregion
}
