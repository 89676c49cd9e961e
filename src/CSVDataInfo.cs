/*
 * Loads every game configuration table from CSV files under the Datas/ resource folder into static
 * lists the first time any member is touched, and exposes them through read-only properties and
 * lookup helpers. The static constructor calls inIt, which runs loadDateFormCSV once behind the
 * isLoaded flag. The loader also builds MweapL, which groups weapon level rows by weapon id. The
 * helpers treat an out-of-range index in different ways: some clamp to the last row, GetWindowTips
 * wraps to row 0, GetText returns an empty string, and the rest index directly. Properties return
 * the lists themselves, so every caller shares the same loaded rows.
 */
using System.Collections.Generic;

public class CSVDataInfo {
    /// <summary>
    /// Backing lists for the CSV tables; each stays null until loadDateFormCSV assigns it.
    /// </summary>
    private static List<GloData> _gloData;
    private static List<Map> mapMode;
    private static List<MapEnemy> mapEnemyMode;
    /// <summary>
    /// Filled by loadDateFormCSV from _WeapLevel, with one key per weapon id and that weapon's rows
    /// in CSV order, e.g. rows (id 2, lvl 0) and (id 2, lvl 1) become MweapL[2] = [lvl 0, lvl 1].
    /// </summary>
    public static Dictionary<int, List<WeapLevel>> MweapL = new Dictionary<int, List<WeapLevel>>();//武器属性
    public static List<GloData> MGloData {
        get {
            return _gloData;
        }
    }

    public static List<Map> MapMode {
        get {
            return mapMode;
        }
    }

    public static List<MapEnemy> MapEnemyMode {
        get {
            return mapEnemyMode;
        }
    }
    private static List<LanguageText> language;


    public static List<LanguageText> LanguageMode {
        get {
            return language;
        }
    }
    private static List<KillEnemy> _killEnemy;

    public static List<KillEnemy> MkillEnemy {
        get {
            return _killEnemy;
        }
    }
    private static List<WeapInfo> _weapInfo;

    public static List<WeapInfo> MWeapInfo {
        get {
            return _weapInfo;
        }
    }

    private static List<ShopInfo> _ShopInfo;

    public static List<ShopInfo> MShopInfo {
        get {
            return _ShopInfo;
        }
    }

    private static List<EnemyInfo> _EnemyInfo;

    public static List<EnemyInfo> MEnemyInfo {
        get {
            return _EnemyInfo;
        }
    }

    private static List<WeapLevel> _WeapLevel;//武器属性

    public static List<WeapLevel> MWeapLevel {
        get {
            return _WeapLevel;
        }
    }

    private static List<CardInfo> _CardInfo;

    public static List<CardInfo> MCardInfo {
        get {
            return _CardInfo;
        }
    }
    private static List<SilverInfo> _SilverInfo;

    public static List<SilverInfo> MSilverInfo {
        get {
            return _SilverInfo;
        }
    }

    private static List<CardWeap> _CardWeap;
    public static List<CardWeap> MCardWeap {
        get {
            return _CardWeap;
        }
    }

    private static List<C_Chapter> _C_Chapter;
    private static List<C_LVL> _C_LVL;
    private static List<C_TaskGroup> _C_TaskGroup;
    private static List<C_Require> _C_Require;
    private static List<C_MapGroup> _C_MapGroup;
    private static List<C_Dialogue> _C_Dialogue;
    public static List<C_Chapter> MC_Chapter {
        get {
            return _C_Chapter;
        }
    }
    public static List<C_LVL> MC_LVL {
        get {
            return _C_LVL;
        }
    }
    public static List<C_TaskGroup> MC_TaskGroup {
        get {
            return _C_TaskGroup;
        }
    }
    public static List<C_Require> MC_Require {
        get {
            return _C_Require;
        }
    }
    public static List<C_MapGroup> MC_MapGroup {
        get {
            return _C_MapGroup;
        }
    }
    public static List<C_Dialogue> MC_Dialogue {
        get {
            return _C_Dialogue;
        }
    }



    private static List<WindowTips> _WindowTips;
    public static List<WindowTips> MWindowTips {
        get {
            return _WindowTips;
        }
    }

    /// <summary>
    /// Runs before the first static access, so the properties are already populated when callers
    /// read them.
    /// </summary>
    static CSVDataInfo () {
        inIt();
    }

    /// <summary>
    /// When index is not below Count it reads index - 1, so with 5 maps an index of 5 returns
    /// mapMode[4].
    /// </summary>
    public static Map GetCurMap (int index) {
        return index < mapMode.Count ? mapMode[index] : mapMode[index - 1];
    }

    /// <summary>
    /// Uses the same step-back rule as GetCurMap, applied to the map enemy table.
    /// </summary>
    public static MapEnemy GetCurMapEnemy (int index) {
        return index < mapEnemyMode.Count ? mapEnemyMode[index] : mapEnemyMode[index - 1];
    }

    /// <summary>
    /// Finds the MapGroup row whose half-open range [startIndex, endIndex) holds mapGroupIndex and
    /// falls back to the first row when none matches; with rows [0,5) and [5,10), 7 picks the
    /// second row and 12 falls back to the first.
    /// </summary>
    public static MapGroup GetGroupMapIndex (int mapGroupIndex) {
        MapGroup mg = map_Group.Find((it) => {
            return mapGroupIndex >= it.startIndex && mapGroupIndex < it.endIndex;
        });
        if (mg == null) {
            return map_Group[0];
        }
        return mg;
    }

    static string path = "Datas/";
    /// <summary>
    /// The isLoaded guard turns repeated calls into no-ops, so the files are read once.
    /// </summary>
    private static void inIt () {
        if (isLoaded) {
            return;
        }
        loadDateFormCSV();
    }

    /// <summary>
    /// Each table comes from CSVReader.LoadCSV with path plus a file name; _WeapLevel must be
    /// loaded before the grouping loop below reads it.
    /// </summary>
    private static void loadDateFormCSV () {
        map_Group = CSVReader.LoadCSV<MapGroup>(path + "MapGroup");
        mapMode = CSVReader.LoadCSV<Map>(path + "Map");
        mapEnemyMode = CSVReader.LoadCSV<MapEnemy>(path + "MapEnemy");
        language = CSVReader.LoadCSV<LanguageText>(path + "language");
        _gloData = CSVReader.LoadCSV<GloData>(path + "GloData");
        _killEnemy = CSVReader.LoadCSV<KillEnemy>(path + "KillEnemy");
        _weapInfo = CSVReader.LoadCSV<WeapInfo>(path + "Weap");
        _ShopInfo = CSVReader.LoadCSV<ShopInfo>(path + "Shop");
        _EnemyInfo = CSVReader.LoadCSV<EnemyInfo>(path + "EnemyInfo");
        _WeapLevel = CSVReader.LoadCSV<WeapLevel>(path + "WeapLevel");
        _CardInfo = CSVReader.LoadCSV<CardInfo>(path + "Card");
        _SilverInfo = CSVReader.LoadCSV<SilverInfo>(path + "Silver");
        _CardWeap = CSVReader.LoadCSV<CardWeap>(path + "CardWeap");
        _C_Chapter = CSVReader.LoadCSV<C_Chapter>(path + "C_Chapter");
        _C_LVL = CSVReader.LoadCSV<C_LVL>(path + "C_LVL");
        _C_TaskGroup = CSVReader.LoadCSV<C_TaskGroup>(path + "C_TaskGroup");
        _C_Require = CSVReader.LoadCSV<C_Require>(path + "C_Require");
        _C_MapGroup = CSVReader.LoadCSV<C_MapGroup>(path + "C_MapGroup");
        _C_Dialogue = CSVReader.LoadCSV<C_Dialogue>(path + "C_Dialogue");
        _WindowTips = CSVReader.LoadCSV<WindowTips>(path + "WindowTips");
        // Groups weapon level rows by id, creating a list the first time an id appears and
        // appending in file order, which GetMaxWPInfo depends on.
        int length = _WeapLevel.Count;
        for (int i = 0; i < length; i++) {
            int id = _WeapLevel[i].id;
            if (!MweapL.ContainsKey(id)) {
                MweapL[id] = new List<WeapLevel>();
            }
            MweapL[id].Add(_WeapLevel[i]);
        }

        // Set only after every table and MweapL have been built.
        isLoaded = true;
    }

    /// <summary>
    /// 获取语言文字
    /// </summary>
    /// <param name="type">语言环境</param>
    /// <param name="index">如果索引超出总数，返回空字符串</param>
    public static string GetText (LanguageType type, int index) {
        // An index at or past the table size gives an empty string instead of throwing, and so
        // does a language that has no case below.
        if (index >= LanguageMode.Count) {
            return string.Empty;
        }
        switch (type) {
            case LanguageType.chinese:
                return LanguageMode[index].chinese;
            case LanguageType.english:
                return LanguageMode[index].english;
            case LanguageType.TraditionalChinese:
                return LanguageMode[index].tra_chinese;
            case LanguageType.Japanese:
                return LanguageMode[index].Japanese;
            case LanguageType.Portuguese: //葡萄牙语
                return LanguageMode[index].Portuguese;
            case LanguageType.Spanish:
                return LanguageMode[index].Spanish;
            case LanguageType.Russia:
                return LanguageMode[index].Russia;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The global settings table is used as a single row, and only row 0 is returned.
    /// </summary>
    public static GloData GetGloData () {
        return MGloData[0];
    }

    /// <summary>
    /// An index past the end is clamped to the last row; with 4 rows, an index of 9 returns row 3.
    /// </summary>
    public static KillEnemy GetKillEnemy (int index) {
        int length = MkillEnemy.Count;
        if (index >= length) {
            index = length - 1;
        }
        return MkillEnemy[index];
    }

    /// <summary>
    /// Clamps to the last row in the same way as GetKillEnemy.
    /// </summary>
    public static WeapInfo GetWeapInfo (int index) {
        int length = MWeapInfo.Count;
        if (index >= length) {
            index = length - 1;
        }
        return MWeapInfo[index];
    }

    public static MapEnemy GetMapEnemyMode (int index) {
        int length = MapEnemyMode.Count;
        if (index >= length) {
            index = length - 1;
        }
        return MapEnemyMode[index];
    }

    /// <summary>
    /// The id string is parsed to an int and used as a list position, not matched against a field;
    /// a non-numeric id makes int.Parse throw a FormatException.
    /// </summary>
    public static EnemyInfo GetEnemyInfo (string id) {
        int index = int.Parse(id);
        return MEnemyInfo[index];
    }

    private static bool isLoaded;//是否加载配制
    /// <summary>
    /// An id that never appeared in the WeapLevel table throws KeyNotFoundException from the
    /// dictionary lookup.
    /// </summary>
    public static List<WeapLevel> GetWPInfos (int id) {
        return MweapL[id];
    }
    /// <summary>
    /// Returns the row for this weapon whose lvl matches, or null when no row has that level.
    /// </summary>
    public static WeapLevel GetWPInfo (int id, int lvl = 0) {
        return MweapL[id].Find((it) => {
            return it.lvl == lvl;
        });
    }

    /// <summary>
    /// Returns the last row stored for the id, which is the highest level only when the CSV lists
    /// each weapon's levels in ascending order.
    /// </summary>
    public static WeapLevel GetMaxWPInfo (int id) {
        int count = MweapL[id].Count;
        return MweapL[id][count - 1];
    }

    public static List<CardInfo> GetAllCard () {
        return MCardInfo;
    }

    /// <summary>
    /// The id is used as a list position, so card ids must match their row order.
    /// </summary>
    public static CardInfo GetCard (int id) {
        return MCardInfo[id];
    }

    /// <summary>
    /// Returns a new list of the cards whose type matches, and an empty list when none match.
    /// </summary>
    public static List<CardInfo> GetCards (int type) {
        return MCardInfo.FindAll((it) => {
            return it.type == type;
        });
    }

    public static List<SilverInfo> GetSilverInfos () {
        return MSilverInfo;
    }

    public static List<CardWeap> GetAllCardWeap () {
        return MCardWeap;
    }


    public static C_Chapter GetChapter (int id) {
        if (id >= MC_Chapter.Count) {
            id = MC_Chapter.Count - 1;
        }
        return MC_Chapter[id];
    }

    /// <summary>
    /// There is no clamping here, since id is a direct list position.
    /// </summary>
    public static C_LVL GetC_LVL (int id) {
        return MC_LVL[id];
    }

    /// <summary>
    /// Collects every task group row with this id, because one id can span several rows.
    /// </summary>
    public static List<C_TaskGroup> GetTaskGroups (int id) {
        return MC_TaskGroup.FindAll((it) => {
            return it.id == id;
        });
    }

    public static List<C_MapGroup> GetC_MapGroup (int id) {
        return MC_MapGroup.FindAll((it) => {
            return it.id == id;
        });
    }

    /// <summary>
    /// Returns the first requirement row with this id, or null when none has it.
    /// </summary>
    public static C_Require GetC_Require (int id) {
        return MC_Require.Find((it) => {
            return it.id == id;
        });
    }

    /// <summary>
    /// Narrows the campaign map groups to those with mapGroupId, then picks the one whose
    /// [startIndex, endIndex) range holds mapGroupIndex, or else the first of them; at least one
    /// row must carry mapGroupId for that fallback to exist.
    /// </summary>
    public static C_MapGroup GetC_GroupMapIndex (int mapGroupId, int mapGroupIndex) {
        List<C_MapGroup> mapGroups = MC_MapGroup.FindAll((it) => {
            return it.id == mapGroupId;
        });
        C_MapGroup mg = mapGroups.Find((it) => {
            return mapGroupIndex >= it.startIndex && mapGroupIndex < it.endIndex;
        });
        if (mg == null) {
            return mapGroups[0];
        }
        return mg;

    }

    public static List<C_Dialogue> GetC_Dialogue (int id) {
        return MC_Dialogue.FindAll((it) => {
            return it.id == id;
        });
    }

    /// <summary>
    /// Backing list for the MapGroup table, which loadDateFormCSV loads first and GetGroupMapIndex
    /// searches.
    /// </summary>
    private static List<MapGroup> map_Group;
    public static List<MapGroup> MapGroup {
        get {
            return map_Group;
        }
    }

    /// <summary>
    /// Out-of-range ids wrap to row 0 instead of clamping; with 3 tips, an id of 5 returns the
    /// first tip.
    /// </summary>
    public static WindowTips GetWindowTips (int id) {
        int count = MWindowTips.Count;
        if (id >= count) {
            id = 0;
        }
        return MWindowTips[id];
    }


}
