/// <summary>
/// Holds compile-time string constants for asset locations: one folder prefix and a set of UI
/// resource names, with no state or methods.
/// </summary>
public class AssetsMgr
{
	public const string Paht = "";
	/// <summary>
	/// Ends with a slash, so appending a name gives a full path, e.g. UIPath + Card_UI yields
	/// "Prefabs/UI/Card_UI".
	/// </summary>
	public const string UIPath = "Prefabs/UI/";

    /// <summary>
    /// Being const, these values are inlined into referencing code at compile time, so changing one
    /// requires rebuilding those callers.
    /// </summary>
    public const string Panel_StartMenu_2 = "Panel_StartMenu_2";
    public const string Panel_StartMenu = "Panel_StartMenu";
    /// <summary>
    /// The value differs from the field name, so searching assets for the field name won't find it.
    /// </summary>
    public const string Armory_UI = "NewArmory_UI";
    public const string Prepare_UI = "Prepare_UI";
    /// <summary>
    /// Also differs from its field name.
    /// </summary>
    public const string Recharge_UI = "Pay_UI";
    public const string GigtCharge_UI = "1stCharge_UI";
    public const string Canvas_Loading = "Canvas_Loading";
    /// <summary>
    /// Also differs from its field name.
    /// </summary>
    public const string ChooseWeap = "Choose_UI";
    public const string WPDetail_UI = "WPDetail_UI";
    public const string GETWP_UI = "GETWP_UI";
    public const string Card_UI = "Card_UI";
    public const string Silver_UI = "Silver_UI";
    public const string Lottery_UI = "Lottery_UI";
    public const string GetParts_UI = "GetParts_UI";
    public const string Tools_UI = "Tools_UI";
    public const string Tutorial_UI = "Tutorial_UI";
    public const string Menu_Start_UI = "Menu_Start_UI";
    public const string TableBar_UI = "TableBar_UI";
    public const string Option_UI = "Option_UI";
    public const string Pay_Inside_UI = "Pay_Inside_UI";
    public const string Silver_Inside_UI = "Silver_Inside_UI";
    public const string Mission_UI = "Mission_UI";
    public const string Story_UI = "Story_UI";
    public const string Dialogue_UI = "Dialogue_UI";
    public const string Guide_UI = "Guide_UI";
    public const string ChangeName_UI = "ChangeName_UI";
    public const string Window_UI = "Window_UI";
}
