/*
 * Lays out a grid of WPItem cells and marks how many stay lit. InitNum caps the count at
 * showMaxNum, reuses or creates cells and relights all of them; SetNum then hides the up object on
 * cells from leftNum onward. Cells fill right to left in rows of maxNum, moving downward.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeapItemManager : MonoBehaviour
{
    public enum Side
    {
        Left,

    }

    public Side side;
    
    public Vector2 cellSize = new Vector2(100, 100);
    public Vector2 spacing = new Vector2(0,0);

    public WPItem item;
    
    int num = 0;

    List<WPItem> wList = new List<WPItem>();
    public int maxNum = 15;

    //剩余块数 lastFragment
    public void InitNum(int num_)
    {
        if (num_ > showMaxNum)
        {
            num_ = showMaxNum;
        }
        // Existing cells are refilled and those beyond the new count hidden; cells are only added,
        // never removed, so a larger count shows hidden ones again before adding more.
        if (wList.Count != 0)
        {

            for (int i = 0; i < wList.Count; i++)
            {
                wList[i].gameObject.SetActive(i < num_);
                wList[i].up.SetActive(true);
            }
        }

        for (int i = wList.Count; i < num_; i++)
        {
            WPItem it = Instantiate(item);
            it.transform.SetParent(transform);
            it.transform.localScale = Vector3.one;
            // With maxNum 15 and a 100x100 cell, cell 17 sits at row 1, column 2, at position
            // (-200, -100).
            int row = i / maxNum;
            int col = i % maxNum;
            it.transform.localPosition = new Vector3(-col * (spacing.x + cellSize.x), -row * (spacing.y + cellSize.y), 0);
            it.gameObject.SetActive(true);
            it.up.SetActive(true);
            wList.Add(it);
        }
        num = num_;
    }

    public void SetNum(int leftNum)
    {
        // SetNum only turns cells off; lighting them again takes another InitNum call.
        for (int i = leftNum; i < num; i++)
        {
            wList[i].up.SetActive(false);
        }
    }
    public int showMaxNum;
}
