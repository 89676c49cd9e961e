/*
 * Types a string into the Text component on the same object one character at a time, then runs an
 * optional callback. ToPrinter, or Start when isOnStart is set, launches the StartWrite coroutine;
 * EndWrite cancels it, shows the whole string and runs the callback at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Typewriter : MonoBehaviour
{


    #region 属性


    public float speed = 10;

    public string con;

    Text _conText;
    Text _Context
    {
        get
        {
            if (_conText == null)
            {
                _conText = GetComponent<Text>();
            }
            return _conText;
        }
    }
    #endregion
    #region Start
    void Start()
    {
        if (isOnStart)
        {
            StartCoroutine(StartWrite());
        }
    }
    #endregion
    //控制停止打字输出
    public void StopAll()
    {
        StopAllCoroutines();
        isWriting = false;
    }

    #region 控制一次输出结束

    public void EndWrite()
    {
        // Stopping the coroutine first keeps the callback from running a second time when typing
        // would otherwise finish later.
        StopAll();
        _Context.text = con;
        if (ac != null)
        {
            ac();
        }

    }
    #endregion
    #region 外部调用打字机方法，传入显示文字

    public System.Action ac;
    public bool isOnStart;
    public void ToPrinter(string conText, System.Action ac = null)
    {
        // A line still being typed is stopped first, so only the new one types and calls back.
        StopAll();
        con = conText;
        this.ac = ac;
        StartCoroutine(StartWrite());
    }
    #endregion


    #region 逐字输出的实现
    /// <summary>
    /// 逐字输出的实现
    /// </summary>
    public bool isWriting;
    IEnumerator StartWrite()
    {
        // The delay per character is 1/sp: with speed 10 and a dialogue speed of 1, each character
        // waits 0.1 s, so 20 characters take 2 s. An empty string runs the callback immediately.
        var sp = speed * GameManager.Instance.GetPlayDialogueSpeed();
        isWriting = true;
        int curPos = 0;
        int length = con.Length;
        while (curPos < length)
        {
            curPos++;
            _Context.text = con.Substring(0, curPos);
            yield return new WaitForSeconds(1.0f / sp);
        }
        isWriting = false;
        if (ac != null)
        {
            ac();
        }
    }
    #endregion
}
