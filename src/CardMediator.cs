/*
 * Runs a reward screen of three face-down cards, each revealing a weighted-random reward when
 * clicked. OnOpen calls InitCard to roll the three rewards into cardData and lists them on the
 * result signs. OnClickCard starts ToLookCard, whose DOTween chain flips the card, calls
 * ShowCardData to grant one reward, and moves the enlarged Card_Top_1 to the centre slot. The
 * tap-to-continue button counts reveals: the first press offers a rewarded video, the second a
 * 20-GoldBest payment, and either one turns the remaining cards' animations back on. isLooking
 * blocks clicks while a flip runs, and showRandList must stay index-aligned with cardData.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Umeng;

public class CardMediator : UIMediator
{
    private Button Card_Btn_End;
    private Button Care_Btn_Restart;
    private Text Care_Btn_Restart_Text;
    /// <summary>
    /// One result sign per roll slot, filled in OnOpen from cardData; a sign is marked when the
    /// card rolled for that index is revealed, which need not be the clicked slot.
    /// </summary>
    private CardSignItem[] cardSigns;
    private CardItem[] cards;
    /// <summary>
    /// Enlarged copy shown over a flipped card and moved to cardPosArr[1]; ShowCardDataIndex fills
    /// its icon, name and fragment progress.
    /// </summary>
    private CardItem Card_Top_1;

    /// <summary>
    /// Bottom-slot positions captured once in BindElement so OnOpen can reset the cards; index 1 is
    /// also the centre target for Card_Top_1.
    /// </summary>
    private Vector3[] cardPosArr;
    private int cardNum = 3;

    private Transform Panel_Occlusion;
    private Transform TapObj;
    private Button Button_TAPCON;

    /// <summary>
    /// Count of tap-to-continue presses since OnOpen: 1 opens the video offer, 2 the payment offer,
    /// and from 2 on the tap prompt no longer appears after a reveal.
    /// </summary>
    private int tapConTimes;
    private int lookTimes;

    private Transform Card_Panel_LB;
    private Transform Card_Panel_RB;

    private Transform Card_AD;
    private Transform Card_Pay;
    private Button Card_AD_Btn;
    private Button Card_Pay_Btn;
    private Button Card_Btn_Silver;
    private Button Card_Btn_Gold;
    private Text Card_Btn_Silver_Text;
    private Text Card_Btn_Gold_Text;

    /// <summary>
    /// Local Euler angles for a face seen flat (0) and edge-on (90 about Y); a flip turns one face
    /// to 90, swaps faces, then turns the other back to 0.
    /// </summary>
    private Vector3 showV = new Vector3(0, 0, 0);
    private Vector3 hideV = new Vector3(0, 90, 0);

    /// <summary>
    /// Set by OnClickCard and cleared in the last tween of ToLookCard, so further clicks during the
    /// 0.6 s flip-and-move are ignored.
    /// </summary>
    private bool isLooking;

    /// <summary>
    /// Rolled rewards not yet revealed; ShowCardDataIndex removes each one as it is granted, so the
    /// list shrinks from 3 to 0.
    /// </summary>
    List<MCard> cardData = new List<MCard>();
    /// <summary>
    /// One rolled reward: its card table row, CardType as int, amount, and the slot index whose
    /// result sign it owns.
    /// </summary>
    public class MCard
    {
        public CardInfo card;
        public int type;
        public int num;
        public int index;
    }

    float lookTime = 0.2f;

    /// <summary>
    /// Set only when this screen starts a video, so OnViewVideoSuccess ignores video successes
    /// raised for other screens.
    /// </summary>
    private bool isViewVideo;//看广告出的卡牌
    /// <summary>
    /// Slot being flipped; ShowCardDataIndex writes the drawn reward's icon and name onto
    /// cards[curIndexCard].
    /// </summary>
    private int curIndexCard;
    public override void BindElement()
    {
        base.BindElement();
        this.Card_Btn_End = base.FindComponet<Button>("Card_Btn_End");
        this.SetBtnFunc(this.Card_Btn_End, new UnityEngine.Events.UnityAction(this.OnClickCard_Btn_End), true);
        this.Care_Btn_Restart = base.FindComponet<Button>("Care_Btn_Restart");
        this.SetBtnFunc(this.Care_Btn_Restart, new UnityEngine.Events.UnityAction(this.OnClickCare_Btn_Restart), true);
        this.Care_Btn_Restart_Text = base.FindComponet<Text>("Care_Btn_Restart_Text");
        this.Card_Top_1 = base.FindComponet<CardItem>("Card_Top_1");

        cardPosArr = new Vector3[cardNum];
        cards = new CardItem[cardNum];
        // Slots are found by the names Card_Bottom_1 to Card_Bottom_3, and each button passes its
        // 0-based index to OnClickCard as an object.
        for (int i = 0; i < cardNum; i++)
        {
            var card = FindComponet<CardItem>("Card_Bottom_" + (i + 1));
            SetBtnFunc(card.btn, new UnityEngine.Events.UnityAction<object>(OnClickCard), i, true);
            cards[i] = card;
            cardPosArr[i] = card.transform.localPosition;
        }
        cardSigns = new CardSignItem[cardNum];
        for (int i = 0; i < cardNum; i++)
        {
            cardSigns[i] = FindComponet<CardSignItem>("Card_Result_" + (i + 1));
        }

        Card_Panel_LB = FindComponet<Transform>("Card_Panel_LB");
        Card_Panel_RB = FindComponet<Transform>("Card_Panel_RB");
        Card_AD = this.FindComponet<Transform>("Card_AD");
        Card_Pay = this.FindComponet<Transform>("Card_Pay");
        Card_AD_Btn = FindComponet<Button>("Card_AD_Btn");
        Card_Pay_Btn = FindComponet<Button>("Card_Pay_Btn");
        SetBtnFunc(Card_AD_Btn, new UnityEngine.Events.UnityAction(OnClickCard_AD_Btn), true);
        SetBtnFunc(Card_Pay_Btn, new UnityEngine.Events.UnityAction(OnClickCard_Pay_Btn), true);
        Panel_Occlusion = FindComponet<Transform>("Panel_Occlusion");
        TapObj = FindComponet<Transform>("TapObj");
        Button_TAPCON = FindComponet<Button>("Button_TAPCON");
        SetBtnFunc(Button_TAPCON, new UnityEngine.Events.UnityAction(OnClickButton_TAPCON), true);

        Card_Btn_Silver = FindComponet<Button>("Card_Btn_Silver");
        Card_Btn_Gold = FindComponet<Button>("Card_Btn_Gold");
        Card_Btn_Silver_Text = FindComponet<Text>("Card_Btn_Silver_Text");
        Card_Btn_Gold_Text = FindComponet<Text>("Card_Btn_Gold_Text");
        SetBtnFunc(Card_Btn_Silver, new UnityEngine.Events.UnityAction(OnClickCard_Btn_Silver), true);
        SetBtnFunc(Card_Btn_Gold, new UnityEngine.Events.UnityAction(OnClickCard_Btn_Gold), true);
    }
    /// <summary>
    /// Counts ShowCardDataIndex calls since OnOpen and bounds its retry-on-exception loop at 100.
    /// </summary>
    int showCountExp = 0;
    public override void OnOpen()
    {
        base.OnOpen();

        showCountExp = 0;

        // InitCard must run before the sign loop below, which reads cardData[0] to cardData[2].
        InitCard();
        for (int i = 0; i < cardNum; i++)
        {
            cards[i].transform.localPosition = cardPosArr[i];
            cards[i].back.localEulerAngles = showV;
            cards[i].back.gameObject.SetActive(true);
            cards[i].front.gameObject.SetActive(false);
            cards[i].gameObject.SetActive(true);
            cards[i].anim.SetActive(true);
        }
        for (int i = 0; i < cardNum; i++)
        {
            cardSigns[i].bg1.gameObject.SetActive(false);
            cardSigns[i].bg2.gameObject.SetActive(true);
            cardSigns[i].sign.gameObject.SetActive(false);
            cardSigns[i].name.text = string.Format("{0} x {1}", GameManager.Instance.GetText(cardData[i].card.nameIndex), cardData[i].num);
            cardSigns[i].icon.sprite = GameManager.Instance.LoadTex("Tex/UI/", cardData[i].card.icon);
        }

        Card_Top_1.transform.localPosition = hideV;
        Card_Top_1.gameObject.SetActive(false);
        // Side panels stay hidden until the first tap-to-continue press or, after two presses, the
        // end of each reveal.
        SetOtherState(false);

        Panel_Occlusion.gameObject.SetActive(false);

        tapConTimes = 0;
        lookTimes = 0;
        Card_AD.gameObject.SetActive(false);
        Card_Pay.gameObject.SetActive(false);
        isLooking = false;

        isViewVideo = false;

        Card_Btn_Silver_Text.text = PlayerData.Instance.GetData(DataType.Gold, 0).ToString();
        Card_Btn_Gold_Text.text = PlayerData.Instance.GetData(DataType.GoldBest, 0).ToString();
        // Restart is hidden when the GuidWeap value is 1 or GameManager reports IsGuidLVLNight.
        Care_Btn_Restart.gameObject.SetActive(PlayerData.Instance.GetData(DataType.GuidWeap, 0) != 1&&!GameManager.Instance.IsGuidLVLNight());
        // Label text index is chosen by whether the game mode is Infinite.
        Care_Btn_Restart_Text.text = GameManager.Instance.GetText(GameManager.Instance.gameModel == GameModel.Infinite ? 28 : 312);
    }
    public override void OnRegister()
    {
        base.OnRegister();
        // Listens for events named after DataType.Gold and DataType.GoldBest so the two currency
        // labels refresh when those events fire.
        RegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
        RegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
    }
    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
    }
    private void OnRefreshSilver(GameEvent e)
    {
        Card_Btn_Silver_Text.text = PlayerData.Instance.GetData(DataType.Gold, 0).ToString();
    }
    private void OnRefreshGoldBest(GameEvent e)
    {
        Card_Btn_Gold_Text.text = PlayerData.Instance.GetData(DataType.GoldBest, 0).ToString();
    }
    private void OnViewVideoSuccess(GameEvent e)
    {
        if (isViewVideo)
        {
            isViewVideo = false;
            Card_AD.gameObject.SetActive(false);
            Panel_Occlusion.gameObject.SetActive(false);
            SetOtherState(false);
            // Turns the cards' anim objects back on; ToLookCard turned them off when the previous
            // flip started.
            SetCardAnimState(true);
            Umeng.Analytics.Event("AD_Card");
        }
    }
    private void OnClickCard_AD_Btn()
    {
        // A missing ADManager is treated like an unready video: a tip is shown and isViewVideo
        // stays false.
        if (ADManager.Instance == null || !ADManager.Instance.isReadyVideoAd())
        {
            UIManager.Instance.ShowTips(GameManager.Instance.GetText(104));
        }
        else
        {
            isViewVideo = true;
            ADManager.Instance.showVideoAD();
        }
    }
    private void OnClickCard_Pay_Btn()
    {
        // With fewer than 20 GoldBest the purchase UI opens and the offer stays on screen;
        // otherwise 20 are deducted and the cards are restored as in OnViewVideoSuccess.
        if (PlayerData.Instance.GetData(DataType.GoldBest, 0) < 20)
        {
            UIManager.Instance.OpenUI("Pay_Inside_UI");
        }
        else
        {
            Card_Pay.gameObject.SetActive(false);
            Panel_Occlusion.gameObject.SetActive(false);
            SetOtherState(false);
            SetCardAnimState(true);
            PlayerData.Instance.ChangeData(DataType.GoldBest, -20);
            Umeng.Analytics.Event("Gold_Card");
        }
    }
    private void OnClickButton_TAPCON()
    {
        TapObj.gameObject.SetActive(false);
        Card_Top_1.gameObject.SetActive(false);
        tapConTimes++;
        // A third or later press opens neither offer; only the side panels change.
        if (tapConTimes == 1)
        {
            Card_AD.gameObject.SetActive(true);
        }
        else if (tapConTimes == 2)
        {
            Card_Pay.gameObject.SetActive(true);
        }
        SetOtherState(true);
    }
    private void SetOtherState(bool state)
    {
        Card_Panel_LB.gameObject.SetActive(state);
        Card_Panel_RB.gameObject.SetActive(state);
    }
    private void ToLookCard(int index)
    {
        curIndexCard = index;
        // Three chained 0.2 s tweens: back face to 90 degrees, front face from 90 back to 0, then
        // Card_Top_1 to the centre slot. ShowCardData grants the reward at the edge-on moment,
        // before the front is visible.
        cards[index].back.DOLocalRotate(hideV, lookTime).OnComplete(delegate
        {
            cards[index].back.gameObject.SetActive(false);
            cards[index].front.localEulerAngles = hideV;
            cards[index].front.gameObject.SetActive(true);
            ShowCardData();
            cards[index].front.DOLocalRotate(showV, lookTime).OnComplete(delegate ()
            {
                cards[index].gameObject.SetActive(false);
                // The back face's world position still marks the slot after the card object is
                // deactivated, so Card_Top_1 starts exactly over it.
                Card_Top_1.transform.position = cards[index].back.position;
                Card_Top_1.transform.localEulerAngles = showV;
                Card_Top_1.gameObject.SetActive(true);

                Panel_Occlusion.gameObject.SetActive(true);
                TapObj.gameObject.SetActive(false);
                Card_Top_1.transform.DOLocalMove(cardPosArr[1], lookTime).OnComplete(delegate ()
                {
                    // After two presses no offer remains, so the side panels appear at once
                    // instead of the tap prompt.
                    SetOtherState(tapConTimes >= 2);
                    cards[index].gameObject.SetActive(false);
                    TapObj.gameObject.SetActive(tapConTimes < 2);
                    isLooking = false;
                });

            });
        });
        // Runs as soon as the tweens are scheduled, not when they finish, so every card's anim
        // stops for the whole flip.
        SetCardAnimState(false);
    }
    private void SetCardAnimState(bool state)
    {
        for (int i = 0; i < cardNum; i++)
        {
            cards[i].anim.SetActive(state);
        }
    }

    /// <summary>
    /// Per-card reveal weights copied from a cardWeightRows row; position i weights cardData[i],
    /// since ShowCardDataIndex removes the same position from both lists.
    /// </summary>
    List<int> showRandList = new List<int>();
    private void ShowCardData()
    {
        // The reward shown is drawn by weight from the remaining cards, not taken from the clicked
        // slot: with row {8,1,1} the first flip reveals cardData[0] with probability 8/10
        // whichever card was clicked.
        ShowCardDataIndex(GetIndex(showRandList));
    }
    /// <summary>
    /// Fragment counts captured before the grant so the progress bar can animate from the old count
    /// to the new one.
    /// </summary>
    public class FramInfo
    {
        public int fragmeId;
        public int oldNum;
        public int addNum;
    }
    private void ShowCardDataIndex(int indexR)
    {
        try
        {
            showCountExp++;

            // Removing position indexR from showRandList and cardData together keeps them aligned;
            // an index past the end throws and lands in the catch.
            showRandList.RemoveAt(indexR);
            MCard card = cardData[indexR];

            cardData.Remove(card);

            bool isFram = false;
            FramInfo fi = new FramInfo();
            if (card.type == (int)CardType.fragment)
            {
                // For fragment cards fragmentId is cast to a DataType key into the weapon save
                // data; the count is increased and saved before the progress display reads it
                // again below.
                WeapData wd = PlayerData.Instance.GetWeapData((DataType)card.card.fragmentId);
                fi.fragmeId = card.card.fragmentId;
                fi.oldNum = wd.fragmentCount;
                fi.addNum = card.num;
                wd.fragmentCount += card.num;
                PlayerData.Instance.SetWeapData(wd);
                isFram = true;
            }
            else if (card.type == (int)CardType.silver)
            {
                PlayerData.Instance.ChangeData(DataType.Gold, card.num);
            }
            else if (card.type == (int)CardType.goldBest)
            {
                PlayerData.Instance.ChangeData(DataType.GoldBest, card.num);
            }

            Card_Top_1.icon.sprite = GameManager.Instance.LoadTex("Tex/UI/", card.card.icon);
            Card_Top_1.numText2.text = "+ " + card.num;

            cards[curIndexCard].icon.sprite = GameManager.Instance.LoadTex("Tex/UI/", card.card.icon);
            cards[curIndexCard].nameText.text = string.Format("{0} X {1}", GameManager.Instance.GetText(card.card.nameIndex), card.num);
            if (!isFram)
            {
                Card_Top_1.framObj.SetActive(false);
                Card_Top_1.noFramObj.SetActive(true);
                Card_Top_1.nameText.text = string.Format("{0}", GameManager.Instance.GetText(card.card.nameIndex));
            }
            else
            {
                Card_Top_1.framObj.SetActive(true);
                Card_Top_1.noFramObj.SetActive(false);
                Card_Top_1.nameText2.text = string.Format("{0}", GameManager.Instance.GetText(card.card.nameIndex));

                WeapData wd = PlayerData.Instance.GetWeapData((DataType)fi.fragmeId);
                WeapInfo wpInfo = CSVDataInfo.GetWeapInfo(fi.fragmeId);
                float maxf = 0f;
                // Level 0 means locked, so the bar measures toward the unlock requirement;
                // otherwise toward the next level's fragment cost, or the maximum level's cost
                // when no next level exists.
                if (wd.lvl == 0)
                {
                    Card_Top_1.lockText.gameObject.SetActive(true);
                    Card_Top_1.lvlText.gameObject.SetActive(false);
                    maxf = wpInfo.unlockFragment;
                }
                else
                {
                    Card_Top_1.lockText.gameObject.SetActive(false);
                    Card_Top_1.lvlText.gameObject.SetActive(true);
                    Card_Top_1.lvlText.text = "Lv." + wd.lvl;
                    WeapLevel wl = CSVDataInfo.GetWPInfo(fi.fragmeId, wd.lvl + 1);
                    if (wl == null)
                    {
                        wl = CSVDataInfo.GetMaxWPInfo(fi.fragmeId);
                    }
                    maxf = wl.fragment;
                }
                // Example: 3 owned, 4 added, target 10 gives text 7/10, white bar 0.3 and green
                // bar from 0.3 to 0.7; division is float because maxf is a float.
                Card_Top_1.processText.text = string.Format("{0}/{1}", wd.fragmentCount, maxf);
                Card_Top_1.processWihte.Process = fi.oldNum / maxf;
                Card_Top_1.processGreen.SetProcess(fi.oldNum / maxf, (fi.oldNum + fi.addNum) / maxf);
            }
            cardSigns[card.index].sign.gameObject.SetActive(true);
            cardSigns[card.index].bg1.gameObject.SetActive(true);
            cardSigns[card.index].bg2.gameObject.SetActive(false);

            lookTimes++;

        }
        catch (Exception ex)
        {
            // On failure the call retries with position 0 until showCountExp exceeds 100, then
            // resets the counter; each failure is logged when LogEvent exists.
            if (showCountExp <= 100)
            {
                ShowCardDataIndex(0);
            }
            else
            {
                showCountExp = 0;
            }
            if (LogEvent.Instance != null)
                LogEvent.Instance.SendLog(ex.ToString());
        }

    }
    private void OnClickCard(object obj)
    {
        if (isLooking)
        {
            return;
        }
        ToLookCard((int)obj);
        isLooking = true;
    }
    private void OnClickCard_Btn_End()
    {
        ToCloseMenu();
        // Closes this menu before starting the asynchronous load of build scene 0.
        SceneManager.LoadSceneAsync(0);
    }
    private void OnClickCare_Btn_Restart()
    {
        GameManager.Instance.RestartGame();
    }
    private void OnClickCard_Btn_Silver()
    {
        UIManager.Instance.OpenUI("Silver_Inside_UI");
    }
    private void OnClickCard_Btn_Gold()
    {
        UIManager.Instance.OpenUI("Pay_Inside_UI");
    }



    /// <summary>
    /// Weights choosing a row of cardWeightRows and cardTypeRows: 20/100, 60/100, 5/100, 15/100.
    /// </summary>
    List<int> rowWeights = new List<int> { 20, 60, 5, 15 };

    /// <summary>
    /// Per-card reveal weights, one row per rowWeights outcome; the chosen row is copied into
    /// showRandList.
    /// </summary>
    List<List<int>> cardWeightRows = new List<List<int>>() {
            new List<int> { 3, 3, 1},
            new List<int> { 8, 1, 1 },
            new List<int> { 3, 3, 3 },
            new List<int> { 20, 2, 2 } };
    /// <summary>
    /// Card type per slot, cast to CardType; each row pairs with the same row of cardWeightRows.
    /// </summary>
    List<List<int>> cardTypeRows = new List<List<int>>() {
            new List<int> { 0, 0, 1},
            new List<int> { 0, 1, 1 },
            new List<int> { 1, 1, 1 },
            new List<int> { 0, 1,  2} };

    /// <summary>
    /// Fragment amounts 2 to 5, drawn with weights fragmentNumWeights (20/50/20/10).
    /// </summary>
    List<int> fragmentNums = new List<int> { 2, 3, 4, 5 };
    List<int> fragmentNumWeights = new List<int> { 20, 50, 20, 10 };

    private void InitCard()
    {
        cardData.Clear();
        // A kill count of 0 is treated as 1, so silver amounts and the kill-range lookup never use
        // 0.
        int killEnemyNum = GameManager.Instance.killEnemyNum == 0 ? 1 : GameManager.Instance.killEnemyNum;
        // One row choice fixes both the three card types and their reveal weights.
        int rowIndex = GetIndex(rowWeights);
        showRandList = new List<int>(cardWeightRows[rowIndex]);
        for (int i = 0; i < cardNum; i++)
        {
            CardType ct = (CardType)cardTypeRows[rowIndex][i];

            MCard card = new MCard();
            card.type = (int)ct;
            if (ct == CardType.silver)
            {
                int silverBase = 5 * killEnemyNum;
                // Silver is 150%, 100% or 50% of 5 per kill, rounded up and picked uniformly: 7
                // kills gives base 35 and choices 53, 35 or 18.
                int[] silverNumArray = { Mathf.CeilToInt(silverBase * 1.5f), Mathf.CeilToInt(silverBase * 1f), Mathf.CeilToInt(silverBase * 0.5f) };
                card.num = silverNumArray[UnityEngine.Random.Range(0, 3)];
                card.card = CSVDataInfo.GetCards((int)ct)[0];
            }
            else if (ct == CardType.goldBest)
            {
                // Integer Random.Range excludes the upper bound, so the amount is 25 to 30.
                card.num = UnityEngine.Random.Range(25, 31);
                card.card = CSVDataInfo.GetCards((int)ct)[0];
            }
            else if (ct == CardType.fragment)
            {
                // Example: a roll of 75 against 20/50/20/10 passes cumulative 20 and 70 and stops
                // under 90, giving index 2 and 4 fragments.
                card.num = fragmentNums[GetIndex(fragmentNumWeights)];

                List<CardWeap> cw = CSVDataInfo.GetAllCardWeap();
                var cwMin = cw[0];
                // Picks the CardWeap row whose range killMin inclusive to killMax exclusive
                // contains the kill count; if none matches, the last row is used.
                var c = cw.Find(it => it.killMin <= killEnemyNum && it.killMax > killEnemyNum);
                if (c == null)
                {
                    c = cw[cw.Count - 1];
                }
                List<int> wRow;
                // Weights from the matching row pick a position; the value at that position in the
                // first row, cw[0], is the fragmentId looked up below.
                wRow = new List<int> { c.w0, c.w2, c.w3, c.w4, c.w5, c.w6, c.w7 };
                int wIndex = GetIndex(wRow);
                wRow = new List<int> { cwMin.w0, cwMin.w2, cwMin.w3, cwMin.w4, cwMin.w5, cwMin.w6, cwMin.w7 };
                int cardId = wRow[wIndex];
                card.card = CSVDataInfo.GetAllCard().Find(it => it.fragmentId == cardId);
            }
            // index ties the card to cardSigns[i] even after cardData shrinks.
            card.index = i;
            cardData.Add(card);
        }
    }

    /// <summary>
    /// Weighted pick: returns i with probability weights[i] / sum. For {20,60,5,15}, a roll of 0-19
    /// gives 0 and 20-79 gives 1. An empty list or an all-zero sum returns 0.
    /// </summary>
    public int GetIndex(List<int> weights)
    {
        int zongzhi = weights.Sum();

        int suibanteLocation = 0;
        // Integer Range(0, zongzhi) yields 0 to zongzhi minus 1, so each i covers exactly
        // weights[i] roll values.
        int suiji = UnityEngine.Random.Range(0, zongzhi);

        int j = 0;
        for (int i = 0; i < weights.Count; i++)
        {
            suibanteLocation += weights[i];
            if (suiji < suibanteLocation)
            {
                j = i;
                break;
            }
        }
        return j;
    }
}
