/*
 * Loads the global text table from Public_GlobalString.csv through AssetBundleManager and makes
 * each row available both through GetValue and as named public fields. Instance lazily creates one
 * shared object. Init sets the table path and an empty row dictionary. Load parses the CSV into
 * that dictionary and then calls initString, which copies chosen rows into single fields,
 * fixed-length lists and four stage dictionaries keyed 330, 340 and 350. Fields are therefore only
 * filled once Init and then Load have run, and a row absent from the CSV leaves its field or list
 * slot null instead of raising an error.
 */
using System.Collections.Generic;
using System.Reflection;
using DataSheet;
using VFS;

/// <summary>
/// Global UI texts keyed by ID, copied into named fields once loading finishes.
/// </summary>
public class GlobalStringData : DataSource
{
    /// <summary>
    /// The one cached object; it stays null until Instance is first called.
    /// </summary>
    private static GlobalStringData _instance = null;
    /// <summary>
    /// Builds the object on the first call and hands back that same object on every later call.
    /// This method itself calls neither Init nor Load, so the caller must make sure both have run
    /// before reading any text.
    /// </summary>
    static public GlobalStringData Instance()
    {
        if (_instance == null)
        {
            _instance = new GlobalStringData();
        }

        return _instance;
    }

    /// <summary>
    /// Rows keyed by their integer ID. It is created in Init and filled in Load, so calling
    /// GetValue before Init runs TryGetValue on a null dictionary and throws.
    /// </summary>
    private Dictionary<int, GlobaStringTemplate> m_temp;

    public override void Init()
    {
        // Load passes this path unchanged to AssetBundleManager.GetText, so it has to match the
        // name of the packaged text asset.
        url = "media/Data/Public_GlobalString.csv";
        // Each Init call swaps in a new, empty dictionary, which drops any rows a previous Load
        // had read.
        m_temp = new Dictionary<int, GlobaStringTemplate>();
    }

    public override void Load()
    {
        // Reads url, so Init must have run before Load.
        var txt = AssetBundleManager.Instance().GetText(url);

        // A new parser is made on every Load; it reads the buffer, then the header, and only then
        // writes rows into m_temp.
        CSVFile csv = new CSVFile();
        csv.LoadFromBuffer(txt);
        csv.ParseHeader();
        csv.Serialize(m_temp);

        // The named fields read from m_temp, so this has to run after Serialize.
        initString();
    }

    /// <summary>
    /// Any ID missing from the CSV leaves its field null, since GetValue returns null.
    /// </summary>
    private void initString()
    {
        // IDs 1 to 3 each map straight to a single field.
        StrClickToContinue = GetValue(1);
        StrSave = GetValue(2);
        StrSellOut = GetValue(3);
        // A new list is built on each call, and each row is added even when it is null. The list
        // therefore always has three entries, and index 0 is row 100 while index 2 is row 102.
        StrTip = new List<string>();
        StrTip.Add(GetValue(100));
        StrTip.Add(GetValue(101));
        StrTip.Add(GetValue(102));        
        StrLvView = GetValue(200);
        // Rows 300 to 303 in order, so Lv1 is row 300 and Lv4 is row 303.
        Lv1 = GetValue(300);
        Lv2 = GetValue(301);
        Lv3 = GetValue(302);
        Lv4 = GetValue(303);
        StrLvUpgrade = GetValue(310);
        StrRole = GetValue(320);
        StrPet = GetValue(330);
        StrPetPhase01 = GetValue(331);
        StrPetPhase02 = GetValue(332);
        StrPetPhase03 = GetValue(333);
        // The four stage maps share keys 330, 340 and 350, so one key fetches a name and its three
        // phase texts.
        _petStage.Add(330, StrPet);
        // Dictionary.Add throws ArgumentException when the key is already present. The stage maps
        // are created only once, together with the object, so initString, and with it Load, can
        // run only once per instance.
        _petStagePhase01.Add(330, StrPetPhase01);
        _petStagePhase02.Add(330, StrPetPhase02);
        _petStagePhase03.Add(330, StrPetPhase03);
        StrEgg = GetValue(340);
        StrEggPhase01 = GetValue(341);
        StrEggPhase02 = GetValue(342);
        StrEggPhase03 = GetValue(343);
        // Same layout as the pet block: the name is at 340 and its phases at 341 to 343, so
        // _petStage[340] returns StrEgg.
        _petStage.Add(340, StrEgg);
        _petStagePhase01.Add(340, StrEggPhase01);
        _petStagePhase02.Add(340, StrEggPhase02);
        _petStagePhase03.Add(340, StrEggPhase03);
        StrPiper = GetValue(350);
        StrPiperPhase01 = GetValue(351);
        StrPiperPhase02 = GetValue(352);
        StrPiperPhase03 = GetValue(353);
        // The 350 block follows the same pattern, with the name at 350 and phases at 351 to 353.
        _petStage.Add(350, StrPiper);
        _petStagePhase01.Add(350, StrPiperPhase01);
        _petStagePhase02.Add(350, StrPiperPhase02);
        _petStagePhase03.Add(350, StrPiperPhase03);
        // Row 1000 starts the story and character block, which runs upward from 1000.
        StrWait = GetValue(1000);
        STR_TELECUT_1 = GetValue(1001);
        STR_TELECUT_2 = GetValue(1002);
        STR_TELECUT_3 = GetValue(1003);
        STR_TELECUT_4 = GetValue(1004);
        STR_TELECUT_5 = GetValue(1005);
        StrMR = GetValue(1006);
        STR_STORY_1 = GetValue(1007);
        StrMrs = GetValue(1008);
        StrLady = GetValue(1009);
        STR_STORY_2 = GetValue(1010);
        STR_STORY_3 = GetValue(1011);
        StrCow = GetValue(1012);
        // IDs here are not in order: duck is 1016 while pig, sheep and chicken are 1013 to 1015.
        StrDuck = GetValue(1016);
        StrPig = GetValue(1013);
        StrSheep = GetValue(1014);
        StrChicken = GetValue(1015);
        // The robot uses 1019; initString reads neither row 1017 nor row 1018.
        StrRobot = GetValue(1019);
        STR_STORY_4 = GetValue(1020);
        STR_STORY_5 = GetValue(1021);
        STR_STORY_6 = GetValue(1022);
        STR_STORY_7 = GetValue(1023);
        // 321 sits apart from the story IDs around it; keep it in step with the CSV row.
        StrNpc = GetValue(321);
        StrDontHappen = GetValue(1024);
        StrHappenNow = GetValue(1025);
        StrKidnap = GetValue(1026);
        STR_STORY_8 = GetValue(1027);
        STR_STORY_9 = GetValue(1028);
        STR_STORY_10 = GetValue(1029);
        STR_STORY_11 = GetValue(1030);
        // Row 1036 is read before rows 1031 to 1035, so field order does not follow ID order here.
        StrFree = GetValue(1036);
        StrCutePig = GetValue(1031);
        STR_ROULETTE_7_AND_7 = GetValue(1032);
        STR_ROULETTE_FOOD_LV1 = GetValue(1033);
        STR_ROULETTE_ITEM_LV1 = GetValue(1034);
        STR_ROULETTE_ReserveGift = GetValue(1035);
        // Rows 1037 and 1039 to 1042 are interleaved with the payment text at 1038.
        STR_ANTIADDICTION_USEDHOUR = GetValue(1037);
        STR_PAYMENT_PROTOCOL = GetValue(1038);
        STR_ANTIADDICTION_CONTENT_REST = GetValue(1039);
        STR_ANTIADDICTION_CONTENT_UNDERRESTTIME = GetValue(1040);
        STR_ANTIADDICTION_CONTENT = GetValue(1041);
        STR_ANTIADDICTION_PLAYTIME = GetValue(1042);
        STR_ACHIVE_NOTIFY = GetValue(1043);
        // From here the 2000 block is read one ID after another in field order, from BUY at 2000
        // through disclaimer at 2054.
        BUY = GetValue(2000);
        FETCH = GetValue(2001);
        USE = GetValue(2002);
        POPUP_VIP_TITLE = GetValue(2003);
        POPUP_VIP_ICON = GetValue(2004);
        POPUP_VIP_PRICE = GetValue(2005);
        POPUP_ALL_ROLE_TITLE = GetValue(2006);
        POPUP_ALL_ROLE_ICON = GetValue(2007);
        POPUP_ALL_ROLE_PRICE = GetValue(2008);
        POPUP_ALL_PET_TITLE = GetValue(2009);
        POPUP_ALL_PET_ICON = GetValue(2010);
        POPUP_ALL_PET_PRICE = GetValue(2011);
        NoviceName = GetValue(2012);
        ReceiveBuy = GetValue(2013);
        ReceiveSuccess = GetValue(2014);
        VipSuccess = GetValue(2015);
        Scenario = GetValue(2016);
        ItemRewardText = GetValue(2017);
        MoneyRewardText = GetValue(2018);
        SmoneyRewardText = GetValue(2019);
        PetUnlockFormat = GetValue(2020);
        NoticeBuyItem = GetValue(2021);
        NoticeGetDiamond = GetValue(2022);
        NoticeGetItem = GetValue(2023);
        NoticeGetMoney = GetValue(2024);
        KEEP_BEAN = GetValue(2025);
        KEEP_COIN = GetValue(2026);
        KEEP_ITEM = GetValue(2027);
        QUEST_SHOW_FORMATE = GetValue(2028);
        LootMagicBox = GetValue(2029);
        LootNothing = GetValue(2030);
        LootSoftCurrency = GetValue(2031);
        BuyPetNotice = GetValue(2032);
        CancelBuyPetNotice = GetValue(2033);
        PetGemPrice = GetValue(2034);
        Diamond = GetValue(2035);
        Gold = GetValue(2036);
        Item = GetValue(2037);
        IsBuyRole = GetValue(2038);
        StarLevelUpTip = GetValue(2039);
        // Holds the text of row 2040 exactly as stored; if the row is missing it is null.
        mAssetBounldPath = GetValue(2040);
        CDKeyReceiveSucceed = GetValue(2041);
        CDKeyRecheck = GetValue(2042);
        CDKeyUsedAlready = GetValue(2043);
        ConfirmMessage_BuyFaild = GetValue(2044);
        confirmexit = GetValue(2045);
        NotUnlockPrompt = GetValue(2046);
        Notice_NetUnavailable = GetValue(2047);
        AchievementFinishedText = GetValue(2048);
        AchievementLockedText = GetValue(2049);
        NotUnlockDemoPrompt = GetValue(2050);
        MallItemOwn = GetValue(2051);
        ShadowPath = GetValue(2052);
        cdKeyDefault = GetValue(2053);
        disclaimer = GetValue(2054);
        // Like StrTip, the list length is fixed at two entries (rows 2100 and 2101), and any
        // missing row leaves a null in its slot.
        IconDx = new List<string>();
        IconDx.Add(GetValue(2100));
        IconDx.Add(GetValue(2101));
        // Three entries, rows 2110 to 2112, in order.
        m_arryMagicBoxIcon = new List<string>();
        m_arryMagicBoxIcon.Add(GetValue(2110));
        m_arryMagicBoxIcon.Add(GetValue(2111));
        m_arryMagicBoxIcon.Add(GetValue(2112));
        // Four entries, rows 2120 to 2123, in order.
        SaleIconList = new List<string>();
        SaleIconList.Add(GetValue(2120));
        SaleIconList.Add(GetValue(2121));
        SaleIconList.Add(GetValue(2122));
        SaleIconList.Add(GetValue(2123));
        // This map and the three that follow use the same stage keys 330, 340 and 350. Each one
        // reads three consecutive rows from its own block of ten: 2200, 2210, 2220 and 2230. For
        // example, key 340 in the second of these maps gets row 2211.
        xj.Add(330, GetValue(2200));
        xj.Add(340, GetValue(2201));
        xj.Add(350, GetValue(2202));
        ࢷ.Add(330, GetValue(2210));
        ࢷ.Add(340, GetValue(2211));
        ࢷ.Add(350, GetValue(2212));
        ࡿ.Add(330, GetValue(2220));
        ࡿ.Add(340, GetValue(2221));
        ࡿ.Add(350, GetValue(2222));
        xk.Add(330, GetValue(2230));
        xk.Add(340, GetValue(2231));
        xk.Add(350, GetValue(2232));
    }

    /// <summary>
    /// Returns null when the ID is absent, never an empty string.
    /// </summary>
    public string GetValue(int id)
    {
        // TryGetValue does a single lookup and does not throw on an unknown ID, which indexing the
        // dictionary directly would do.
        GlobaStringTemplate temp;
        if (m_temp.TryGetValue(id, out temp))
        {
            // Only the Text column is returned; the row's ID is not part of the result.
            return temp.Text;
        }
        return null;
    }
    /// <summary>
    /// All the public fields below are written only by initString. Before Load the strings and
    /// lists are null, and the dictionaries exist but are empty.
    /// </summary>
    public string StrClickToContinue;
    public string StrSave;
    public string StrSellOut;
    public List<string> StrTip;
    public string StrLvView;
    public string Lv1;
    public string Lv2;
    public string Lv3;
    public string Lv4;
    public string StrLvUpgrade;
    public string StrRole;
    public string StrPet;
    public string StrPetPhase01;
    public string StrPetPhase02;
    public string StrPetPhase03;
    /// <summary>
    /// Keyed by the stage's name row ID (330, 340 or 350), with that row's text as the value; the
    /// three phase maps below use the same keys.
    /// </summary>
    public Dictionary<int, string> _petStage = new Dictionary<int, string>();
    public Dictionary<int, string> _petStagePhase01 = new Dictionary<int, string>();
    public Dictionary<int, string> _petStagePhase02 = new Dictionary<int, string>();
    public Dictionary<int, string> _petStagePhase03 = new Dictionary<int, string>();
    public string StrEgg;
    public string StrEggPhase01;
    public string StrEggPhase02;
    public string StrEggPhase03;
    public string StrPiper;
    public string StrPiperPhase01;
    public string StrPiperPhase02;
    public string StrPiperPhase03;
    public string StrWait;
    public string STR_TELECUT_1;
    public string STR_TELECUT_2;
    public string STR_TELECUT_3;
    public string STR_TELECUT_4;
    public string STR_TELECUT_5;
    public string StrMR;
    public string STR_STORY_1;
    public string StrMrs;
    public string StrLady;
    public string STR_STORY_2;
    public string STR_STORY_3;
    public string StrCow;
    public string StrDuck;
    public string StrPig;
    public string StrSheep;
    public string StrChicken;
    public string StrRobot;
    public string STR_STORY_4;
    public string STR_STORY_5;
    public string STR_STORY_6;
    public string STR_STORY_7;
    public string StrNpc;
    public string StrDontHappen;
    public string StrHappenNow;
    public string StrKidnap;
    public string STR_STORY_8;
    public string STR_STORY_9;
    public string STR_STORY_10;
    public string STR_STORY_11;
    public string StrFree;
    public string StrCutePig;
    public string STR_ROULETTE_7_AND_7;
    public string STR_ROULETTE_FOOD_LV1;
    public string STR_ROULETTE_ITEM_LV1;
    public string STR_ROULETTE_ReserveGift;
    public string STR_ANTIADDICTION_USEDHOUR;
    public string STR_PAYMENT_PROTOCOL;
    public string STR_ANTIADDICTION_CONTENT_REST;
    public string STR_ANTIADDICTION_CONTENT_UNDERRESTTIME;
    public string STR_ANTIADDICTION_CONTENT;
    public string STR_ANTIADDICTION_PLAYTIME;
    public string STR_ACHIVE_NOTIFY;
    public string BUY;
    public string FETCH;
    public string USE;
    public string POPUP_VIP_TITLE;
    public string POPUP_VIP_ICON;
    public string POPUP_VIP_PRICE;
    public string POPUP_ALL_ROLE_TITLE;
    public string POPUP_ALL_ROLE_ICON;
    public string POPUP_ALL_ROLE_PRICE;
    public string POPUP_ALL_PET_TITLE;
    public string POPUP_ALL_PET_ICON;
    public string POPUP_ALL_PET_PRICE;
    public string NoviceName;
    public string ReceiveBuy;
    public string ReceiveSuccess;
    public string VipSuccess;
    public string Scenario;
    public string ItemRewardText;
    public string MoneyRewardText;
    public string SmoneyRewardText;
    public string PetUnlockFormat;
    public string NoticeBuyItem;
    public string NoticeGetDiamond;
    public string NoticeGetItem;
    public string NoticeGetMoney;
    public string KEEP_BEAN;
    public string KEEP_COIN;
    public string KEEP_ITEM;
    public string QUEST_SHOW_FORMATE;
    public string LootMagicBox;
    public string LootNothing;
    public string LootSoftCurrency;
    public string BuyPetNotice;
    public string CancelBuyPetNotice;
    public string PetGemPrice;
    public string Diamond;
    public string Gold;
    public string Item;
    public string IsBuyRole;
    public string StarLevelUpTip;
    public string mAssetBounldPath;
    public string CDKeyReceiveSucceed;
    public string CDKeyRecheck;
    public string CDKeyUsedAlready;
    public string ConfirmMessage_BuyFaild;
    public string confirmexit;
    public string NotUnlockPrompt;
    public string Notice_NetUnavailable;
    public string AchievementFinishedText;
    public string AchievementLockedText;
    public string NotUnlockDemoPrompt;
    public string MallItemOwn;
    public string ShadowPath;
    public string cdKeyDefault;
    public string disclaimer;
    public List<string> IconDx;
    public List<string> m_arryMagicBoxIcon;
    public List<string> SaleIconList;
    /// <summary>
    /// These four maps are created together with the object and receive keys 330, 340 and 350 in
    /// initString.
    /// </summary>
    public Dictionary<int, string> xj = new Dictionary<int, string>();
    public Dictionary<int, string> ࢷ = new Dictionary<int, string>();
    public Dictionary<int, string> ࡿ = new Dictionary<int, string>();
    public Dictionary<int, string> xk = new Dictionary<int, string>();
}

/// <summary>
/// CSV表内，平时关心的条目
/// </summary>
[Obfuscation(Exclude = true)]
class GlobaStringTemplate
{
    /// <summary>
    /// The row's ID from the CSV, which the key property below also returns.
    /// </summary>
    public int ID;
    /// <summary>
    /// The text that GetValue returns for this row.
    /// </summary>
    public string Text;
    public int key
    {
        get { return ID; }
    }
}
