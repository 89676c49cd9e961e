/*
 * Half a second after starting, requests an interstitial ad unless one is already ready.
 */
using UnityEngine;
using System.Collections;

public class CheckInterstital : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        if (!ADManager.Instance.IsReadyInterstitial())
        {
            ADManager.Instance.RequestInterstitial();
        }
    }
}
