/*
 * Row of a shop table with separate billing-point strings for Android and iOS, an addCoin amount
 * and an isShow flag stored as an int, plus sort, name and description indexes.
 */
using UnityEngine;

public class ShopInfo
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("sortIndex")]
    public int sortIndex;

    [CSVColumnAttributer("nameIndex")]
    public int nameIndex;

    [CSVColumnAttributer("descIndex")]
    public int descIndex;

    [CSVColumnAttributer("billingPoint_android")]
    public string billingPoint_android;

    [CSVColumnAttributer("billingPoint_ios")]
    public string billingPoint_ios;

    [CSVColumnAttributer("addCoin")]
    public int addCoin;

    [CSVColumnAttributer("isShow")]
    public int isShow;

}
