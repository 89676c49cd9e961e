/*
 * Runs a part-fragment draw and then reveals its results. OnOpen loads the fragment cards and
 * reads the draw kind from Tag[0], and StartPlay resets all per-draw state before it starts
 * RandBox. RandBox rolls weighted cards, merges the per-fragment totals into fragmentDic and
 * stores them through SaveData before anything is shown. ShowEffect then reveals showCards one at
 * a time every two seconds, Button_ShowNext restarts it to skip the wait, and after the last card
 * ShowAll lays out one pooled PartItem per fragment total. For paid kinds the Again button charges
 * GoldBest and calls StartPlay again with the same kind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class GetPartsMediator : UIMediator
{
    private Button GetParts_Btn_Back;

    private Button GetParts_Btn_Again;

    private Text Lottery_Btn_100_Num;

    private Button Button_ShowNext;

    private GridLayoutGroup ItemGrid;

    private PartItem GetParts_Show;

    private PartItem ItemPart;

    /// <summary>
    /// Draw kind read from Tag[0] in OnOpen. It sets the card count, the per-card amounts, which
    /// weight column is used and whether Again appears.
    /// </summary>
    private GetPartType partType;

    public enum GetPartType
    {
        Free,
        Cost1,
        Cost2
    }

    /// <summary>
    /// All cards of the fragment type from CSV data, loaded in OnOpen; both weighted pickers roll
    /// over this pool.
    /// </summary>
    private List<CardInfo> cards = new List<CardInfo>();

    /// <summary>
    /// Holds the total amount per fragment id across the whole draw, so a card rolled twice appears
    /// once with the summed count. SaveData persists it and ShowAll displays it.
    /// </summary>
    private Dictionary<int, int> fragmentDic = new Dictionary<int, int>();//碎片id，组件

    /// <summary>
    /// Index of the next showCards entry that ShowEffect will reveal; StartPlay resets it to 0.
    /// </summary>
    private int showCardIndex = 0;

    /// <summary>
    /// One entry per roll in draw order, duplicates included. showCardsNum holds the amount rolled
    /// at the same index, so both lists must grow together.
    /// </summary>
    private List<CardInfo> showCards = new List<CardInfo>();

    private List<int> showCardsNum = new List<int>();

    /// <summary>
    /// Pool of grid items created by GetPartItemOne and reused across repeated draws.
    /// </summary>
    private List<PartItem> allItems = new List<PartItem>();

    /// <summary>
    /// Set by ShowAll so that a ShowEffect started afterwards, for example by Button_ShowNext, ends
    /// at once.
    /// </summary>
    private bool isShowingAll = false;
    public GetPartsMediator()
    {

    }

    public override void BindElement()
    {
        base.BindElement();
        GetParts_Btn_Back = FindComponet<Button>("GetParts_Btn_Back");
        SetBtnFunc(GetParts_Btn_Back, OnClickGetParts_Btn_Back);

        GetParts_Btn_Again = FindComponet<Button>("GetParts_Btn_Again");
        SetBtnFunc(GetParts_Btn_Again, OnClickGetParts_Btn_Again);

        Lottery_Btn_100_Num = FindComponet<Text>("Lottery_Btn_100_Num");


        ItemGrid = FindComponet<GridLayoutGroup>("ItemGrid");

        GetParts_Show = FindComponet<PartItem>("GetParts_Show");

        ItemPart = FindComponet<PartItem>("ItemPart");

        Button_ShowNext = FindComponet<Button>("Button_ShowNext");
        SetBtnFunc(Button_ShowNext, ShowNextCard);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        cards = CSVDataInfo.GetCards((int)CardType.fragment);
        // Tag must be an object[] whose first element holds the draw kind; LotteryMediator passes
        // a GetPartType there.
        partType = (GetPartType)(int)(Tag as object[])[0];

        StartPlay();
    }

    /// <summary>
    /// Effect instance for the current reveal; each reveal destroys the previous one before loading
    /// a new one.
    /// </summary>
    private GameObject Eff_Gift_Card = null;

    /// <summary>
    /// Hides the result UI and clears every per-draw collection before RandBox refills them. Again
    /// relies on this, so a second draw neither adds to the first one's totals nor reuses its
    /// reveal order.
    /// </summary>
    private void StartPlay()
    {
        GetParts_Btn_Back.gameObject.SetActive(false);
        GetParts_Btn_Again.gameObject.SetActive(false);
        ItemGrid.gameObject.SetActive(false);
        ItemPart.gameObject.SetActive(false);
        GetParts_Show.gameObject.SetActive(false);
        fragmentDic.Clear();
        showCards.Clear();
        showCardsNum.Clear();
        showCardIndex = 0;
        isShowingAll = false;

        StartCoroutine(RandBox());
    }

    IEnumerator RandBox()
    {
        yield return null;
        // Random.Range with int arguments excludes the maximum, so Free amounts are 2 or 3 and the
        // paid amounts set below are 5 or 6.
        var minNum = 2;
        var maxNum = 4;
        switch (partType)
        {
            case GetPartType.Free:
                // Only while the FirstFreeBox key is absent does the first card come from the
                // entry with fragmentId 3. The second card is weighted as usual. The key is written
                // here, so later free draws are weighted throughout.
                if (!SingletonClass<PlayerData>.Instance.HasKey(DataType.FirstFreeBox.ToString()))
                {
                    SingletonClass<PlayerData>.Instance.SetData(DataType.FirstFreeBox, 1);
                    var num = Random.Range(minNum, maxNum);
                    var ci = cards.Find(it => it.fragmentId == (int)DataType.M16);
                    AddFragme(ci, num);
                    // The first amount is queued here and both cards are added below, which keeps
                    // showCards and showCardsNum aligned at the same index.
                    showCardsNum.Add(num);

                    num = Random.Range(minNum, maxNum);
                    var ci2 = GetRandCi_Free();
                    AddFragme(ci2, num);

                    showCards.Add(ci);
                    showCards.Add(ci2);
                    showCardsNum.Add(num);
                }
                else
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var num = Random.Range(minNum, maxNum);
                        var ci = GetRandCi_Free();
                        AddFragme(ci, num);

                        showCards.Add(ci);
                        showCardsNum.Add(num);
                    }
                }

                break;
            // Cost1 rolls 4 cards and Cost2 rolls 20, both on the p2 weights. For example, Cost2
            // gives 20 reveals worth 100 to 120 fragments in total.
            case GetPartType.Cost1:
                minNum = 5;
                maxNum = 7;
                for (int i = 0; i < 4; i++)
                {
                    var num = Random.Range(minNum, maxNum);
                    var ci = GetRandCi_Gold();
                    AddFragme(ci, num);

                    showCards.Add(ci);
                    showCardsNum.Add(num);
                }
                break;
            case GetPartType.Cost2:
                minNum = 5;
                maxNum = 7;
                for (int i = 0; i < 20; i++)
                {
                    var num = Random.Range(minNum, maxNum);
                    var ci = GetRandCi_Gold();
                    AddFragme(ci, num);

                    showCards.Add(ci);
                    showCardsNum.Add(num);
                }
                break;
        }
        // Rewards are saved as soon as they are rolled, before any reveal, so closing during the
        // animation does not lose them.
        SaveData();

        Button_ShowNext.gameObject.SetActive(true);
        // Started by name so that ShowNextCard can stop it with StopCoroutine("ShowEffect").
        StartCoroutine("ShowEffect");
    }

    /// <summary>
    /// Reveals one card per loop pass and then waits two seconds; once showCardIndex passes the
    /// end, it hands over to ShowAll. Restarting the coroutine skips the remaining wait, because
    /// the index has already advanced.
    /// </summary>
    private IEnumerator ShowEffect()
    {
        while (true)
        {
            if (isShowingAll)
            {
                yield break;
            }
            if (showCardIndex >= showCards.Count)
            {
                ShowAll();
                yield return null;
                yield break;
            }

            if (Eff_Gift_Card != null)
            {
                Destroy(Eff_Gift_Card);
            }
             Eff_Gift_Card = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.Eff_Gift_Card.ToString(), GetParts_Show.transform.parent);
                        // Places the effect at local z -20 under the same parent as GetParts_Show.
                        Eff_Gift_Card.transform.localPosition = Vector3.back * 20;
                        Eff_Gift_Card.transform.localScale = Vector3.one;
            // Kills any running scale tween without completing it, so the new pop-in starts from
            // zero instead of finishing the old one.
            GetParts_Show.transform.DOKill(false);
            GetParts_Show.transform.localScale = Vector3.zero;
            GetParts_Show.gameObject.SetActive(true);
            GetParts_Show.transform.DOScale(Vector3.one, 0.5f);

            var ci = showCards[showCardIndex];

            GetParts_Show.icon.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", ci.icon);
            GetParts_Show.nameText.text = SingletonClass<GameManager>.Instance.GetText(ci.nameIndex);

            // Shows the amount of this single roll, not the merged total that ShowAll shows later.
            GetParts_Show.numText.text = "x " + showCardsNum[showCardIndex];

            showCardIndex++;
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Stops and restarts ShowEffect, so the next card appears at once instead of after the
    /// two-second wait. After ShowAll the restart ends immediately because isShowingAll is set.
    /// </summary>
    private void ShowNextCard()
    {
        GetParts_Show.transform.DOKill(false);
        StopCoroutine("ShowEffect");
        StartCoroutine("ShowEffect");
    }

    /// <summary>
    /// Lays out one grid item per fragment id with its summed total, reusing pooled items and
    /// hiding any left over from a larger earlier draw. It then swaps the skip button for the exit
    /// buttons.
    /// </summary>
    private void ShowAll()
    {
        isShowingAll = true;
        var ind = 0;
        foreach (var it in fragmentDic)
        {
            PartItem item = GetPartItemOne(ind); ;
            // Icon and name come from the first rolled card with this fragment id. Every key in
            // fragmentDic was added from such a card, so the lookup finds one.
            var ci = showCards.Find(c => c.fragmentId == it.Key);
            item.icon.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", ci.icon);
            item.nameText.text = SingletonClass<GameManager>.Instance.GetText(ci.nameIndex);
            item.numText.text = "x " + it.Value;

            ind++;
        }
        for (int i = ind; i < allItems.Count; i++)
        {
            allItems[i].gameObject.SetActive(false);
        }

        ItemGrid.gameObject.SetActive(true);
        Button_ShowNext.gameObject.SetActive(false);
        GetParts_Btn_Back.gameObject.SetActive(true);
        // Free draws offer no Again. Paid draws show Again with the price that
        // OnClickGetParts_Btn_Again will charge.
        if (partType == GetPartType.Free)
        {
            GetParts_Btn_Again.gameObject.SetActive(false);
        }
        else
        {
            GetParts_Btn_Again.gameObject.SetActive(true);
            if (partType == GetPartType.Cost1)
            {
                Lottery_Btn_100_Num.text = PlayerData.boxCostGold1 + "";
            }
            else
            {
                Lottery_Btn_100_Num.text = PlayerData.boxCostGold2 + "";
            }
        }

        GetParts_Show.gameObject.SetActive(false);
    }



    /// <summary>
    /// Returns the pooled item at index, and creates a copy of the hidden ItemPart template under
    /// the grid when the pool is too short. ShowAll asks for indices in order from 0, so the pool
    /// grows by at most one per call.
    /// </summary>
    private PartItem GetPartItemOne(int index)
    {
        if (index >= allItems.Count)
        {
            var item = Instantiate(ItemPart);
            item.transform.SetParent(ItemGrid.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.gameObject.SetActive(true);
            allItems.Add(item);
        }
        allItems[index].gameObject.SetActive(true);
        return allItems[index];
    }

    /// <summary>
    /// Adds num to the running total for the card's fragment id, creating the entry the first time
    /// the id appears. For example, rolls of 5 and 6 for the same id leave 11.
    /// </summary>
    private void AddFragme(CardInfo ci, int num)
    {
        if (fragmentDic.ContainsKey(ci.fragmentId))
        {
            fragmentDic[ci.fragmentId] += num;
        }
        else
        {
            fragmentDic[ci.fragmentId] = num;
        }
    }

    /// <summary>
    /// Fragment ids are cast straight to DataType to find the weapon record, so each id must be a
    /// weapon DataType value. Each total is added to the stored fragmentCount and written back.
    /// </summary>
    private void SaveData()
    {
        foreach (var it in fragmentDic)
        {
            //增加碎片
            var wd = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)it.Key);
            wd.fragmentCount += it.Value;
            SingletonClass<PlayerData>.Instance.SetWeapData(wd);
        }
    }

    /// <summary>
    /// Weighted pick on the p3 column: it rolls in [0, total) and returns the first card whose
    /// running weight exceeds the roll. With weights 10, 30 and 60 the total is 100; a roll of 25
    /// fails at 10 and succeeds at 40, so the second card is picked. With a zero total no card
    /// passes and null is returned.
    /// </summary>
    private CardInfo GetRandCi_Free()
    {
        CardInfo ci = null;
        var rateAll = (int)cards.Sum(it => it.p3);
        var rateTmp = 0;
        var roll = Random.Range(0, rateAll);
        for (int i = 0; i < cards.Count; i++)
        {
            rateTmp += (int)(cards[i].p3);
            if (roll < rateTmp)
            {
                ci = cards[i];
                break;
            }
        }
        return ci;
    }

    /// <summary>
    /// Same cumulative pick as GetRandCi_Free, but on the p2 column; both paid kinds use it.
    /// </summary>
    private CardInfo GetRandCi_Gold()
    {
        CardInfo ci = null;
        var rateAll = (int)cards.Sum(it => it.p2);
        var rateTmp = 0;
        var roll = Random.Range(0, rateAll);
        for (int i = 0; i < cards.Count; i++)
        {
            rateTmp += (int)(cards[i].p2);
            if (roll < rateTmp)
            {
                ci = cards[i];
                break;
            }
        }
        return ci;
    }

    /// <summary>
    /// Closes the panel, then runs the close action. LotteryMediator opens this panel with
    /// OpenAgain as the last OpenUI argument.
    /// </summary>
    private void OnClickGetParts_Btn_Back()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }

    /// <summary>
    /// Only reachable for paid kinds, since ShowAll hides Again for Free, so any kind other than
    /// Cost1 is charged boxCostGold2. With enough GoldBest it deducts the price and redraws the
    /// same kind; otherwise Pay_UI opens and this panel stays open.
    /// </summary>
    private void OnClickGetParts_Btn_Again()
    {
        int unitPrice = 0;
        if (partType == GetPartType.Cost1)
        {
            unitPrice = PlayerData.boxCostGold1;
        }
        else
        {
            unitPrice = PlayerData.boxCostGold2;
        }

        if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) >= unitPrice)
        {
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, -unitPrice);
            StartPlay();
        }
        else
        {
            Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, null);
        }
    }
}
