/*
 * Fills a Text with the localized string GameManager returns for index, on every enable and
 * whenever an "OnRefreshLanguage" event arrives while enabled; the listener is added in OnEnable
 * and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
public class ReadText : MonoBehaviour
{
    public Text mText;
    public int index;
    
    
    private void OnEnable()
    {
        SingletonClass<EventMgr>.Instance.OnRegister("OnRefreshLanguage", OnRefreshLanguage);
        ReadData();
    }
    private void OnDisable()
    {
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnRefreshLanguage", OnRefreshLanguage);
    }

    void OnRefreshLanguage(GameEvent e)
    {
        ReadData();
    }

    void ReadData()
    {
        if (mText == null)
        {
            mText = GetComponent<Text>();
        }
        mText.text = SingletonClass<GameManager>.Instance.GetText(index);
    }    
}
