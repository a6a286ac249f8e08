/*
 * Loads the numeric tuning table Public_GlobalParameter.csv and turns chosen rows into typed
 * public fields. Instance lazily creates one shared object. Init sets the path and an empty row
 * dictionary. Load parses the CSV into that dictionary and then runs initValue. initValue reads
 * each field by row ID and, for many of them, divides the stored integer by 100 or 1000 to produce
 * a float. Fields keep their defaults until Init and then Load have run, and an absent row comes
 * back as -1 instead of raising an error.
 */
using System.Collections.Generic;
using System.Reflection;
using DataSheet;
using VFS;

/// <summary>
/// Tuning numbers keyed by ID; each is read once into a field after loading.
/// </summary>
public class GlobalValueData : DataSource
{
    /// <summary>
    /// The one cached object; it stays null until Instance is first called.
    /// </summary>
    private static GlobalValueData _instance = null;
    /// <summary>
    /// Builds the object on the first call and returns it on every later call. This method itself
    /// calls neither Init nor Load, so the fields keep their defaults until those have run.
    /// </summary>
    static public GlobalValueData Instance()
    {
        if (_instance == null)
        {
            _instance = new GlobalValueData();
        }

        return _instance;
    }

    /// <summary>
    /// Rows keyed by ID. It is created in Init, so GetValue before Init runs TryGetValue on a null
    /// dictionary and throws.
    /// </summary>
    private Dictionary<int, GlobaValueTemplate> m_temp;

    public override void Init()
    {
        // Load passes this path unchanged to AssetBundleManager.GetText.
        url = "media/Data/Public_GlobalParameter.csv";
        // A repeated Init drops the loaded rows, but the fields keep their last values until Load
        // runs initValue again.
        m_temp = new Dictionary<int, GlobaValueTemplate>();
    }

    public override void Load()
    {
        // Reads url, so Init must come before Load.
        var txt = AssetBundleManager.Instance().GetText(url);

        CSVFile csv = new CSVFile();
        csv.LoadFromBuffer(txt);
        csv.ParseHeader();
        csv.Serialize(m_temp);

        // Fields are filled from m_temp, so this must follow Serialize.
        initValue();
    }

    /// <summary>
    /// A missing ID yields -1, which then goes through any scaling below, e.g. -1 / 100 gives
    /// -0.01.
    /// </summary>
    void initValue()
    {
        // Rows 1 and 2 are copied unscaled. m_defaultFinalLevel is not touched here.
        m_firstLevel = GetValue(1);
        m_finalLevel = GetValue(2);
        // Row 14 is read early, ahead of rows 15 and 16, which come further down.
        m_mrID = GetValue(14);
        // Per-hundred values: a stored 150 becomes 1.5.
        m_pigVpRate = GetValue(3) / 100.0f;
        // Same per-hundred scaling: a stored 20 becomes 0.2.
        m_pigHpRate = GetValue(4) / 100.0f;
        // Rows 5 and 6 are copied as plain integers.
        m_pigBaseHp = GetValue(5);
        m_basePigSpawnVp = GetValue(6);
        // Per-thousand values: a stored 1250 becomes 1.25.
        m_npcPigGroupHpRate = GetValue(7) / 1000.0f;
        // Also per-thousand: a stored 800 becomes 0.8.
        m_npcPigAtkSpeedRate = GetValue(8) / 1000.0f;
        m_npcPigMoveSpeedRate = GetValue(9) / 1000.0f;
        // Row 10 goes unscaled into a float field, so a stored 300 is 300.0.
        m_npcPigBaseHp = GetValue(10);
        m_npcPigBaseDamage = GetValue(11);
        m_npcPigBaseSpawnVp = GetValue(12);
        // Per-thousand again: a stored 500 becomes 0.5.
        m_npcPigBaseReduceTimeRate = GetValue(13) / 1000.0f;
        // Rows 15 to 22 are IDs and are copied unscaled.
        m_mrsID = GetValue(15);
        m_ladyID = GetValue(16);
        m_cutePigUseItemID = GetValue(17);
        m_cowID = GetValue(18);
        m_pigID = GetValue(19);
        m_sheepID = GetValue(20);
        m_chickID = GetValue(21);
        m_duckID = GetValue(22);
        // Rows 33 and 32 are read before the food rows 23 to 27, so the field order does not
        // follow the row order.
        m_robotID = GetValue(33);
        m_refreshCoinID = GetValue(32);
        m_foodID1 = GetValue(23);
        m_foodID2 = GetValue(24);
        m_foodID3 = GetValue(25);
        m_foodID4 = GetValue(26);
        m_foodID5 = GetValue(27);
        // Row 28 stays an integer, while the next two rows are converted to seconds.
        m_OnlyOneSubsection = GetValue(28);        
        // Stored in milliseconds; 1500 becomes 1.5 seconds.
        m_NextSectionChoseOneSecond = GetValue(29) / 1000.0f;
        // A stored 10000 becomes 10.0 seconds.
        m_SubsectionChoseTime = GetValue(30) / 1000.0f;
        // Row 31 is kept as an integer, with no conversion to seconds.
        m_SubsectionChoseRemind = GetValue(31);
        m_BaseHotSpotResidentDamage = GetValue(34);        
        // Row 38 is read here, ahead of rows 35 to 37.
        m_commonLootNumber = GetValue(38);
        // Int read into a float field, so no scaling is applied here.
        m_OnlyOneSubsectionDamageToTarsk = GetValue(35);
        // These two rows are also copied unscaled into floats, so a stored 50 stays 50.0.
        m_MustSelectCowDamageToTargetValue = GetValue(36);
        m_MustSelectCowDamageToTargetRefDamage = GetValue(37);
        m_OnlyChoseOne_ExitCowTime = GetValue(39);
        m_OnlyChoseOne_ExitCowRate = GetValue(40);
        // Rows 41 to 44 are per hundred: a stored 15 becomes 0.15.
        m_OnlyChoseOne_CowAtkDownRate = GetValue(41) / 100.0f;
        m_OnlyChoseOne_CowMoveDownRate = GetValue(42) / 100.0f;
        m_OnlyChoseOne_CowVpDownRate = GetValue(43) / 100.0f;
        m_OnlyChoseOne_CowTimeDownRate = GetValue(44) / 100.0f;
        // IDs 75 to 77 belong to the cow and pig group despite sitting beyond 44.
        m_OnlyChoseOne_CowDamageDownRate = GetValue(75) / 100.0f;
        // Also per hundred: a stored 120 becomes 1.2.
        m_OnlyChoseOne_PigAddRate = GetValue(76) / 100.0f;
        m_OnlyChoseOne_PigAtkDownRate = GetValue(77) / 100.0f;
        // Per hundred: a stored 5 becomes 0.05.
        m_GiftRareMinRate = GetValue(45) / 100.0f;
        // Only the minimum is divided by 100; max and down rate stay raw integers.
        m_GiftRareMaxRate = GetValue(46);
        m_GiftRareDownRate = GetValue(47);
        // Rows 48 and 49 stay as raw integers.
        m_GiftLootRareQualityUpRate = GetValue(48);
        m_GiftLootRareQualityDownRate = GetValue(49);
        // Rows 90 and 91 are read between rows 49 and 50.
        m_NextFloorDropIncreaseERareRate = GetValue(90);
        m_NextFloorDropIncreaseSRareRate = GetValue(91);
        // Rows 50 to 54 are raw integers.
        m_RefreshGiftFrequency = GetValue(50);
        m_CommonLootPingRate = GetValue(51);
        m_RareLootPingRate = GetValue(52);
        m_EpicLootPingRate = GetValue(53);
        m_SuperLootPingRate = GetValue(54);
        m_InterludeMustBuyItem = GetValue(55);
        // Row 60 is read between rows 55 and 56, and row 61 comes after row 59.
        m_InterludeMustBuyItemRefTime = GetValue(60);
        m_InterludeBuyItemTime = GetValue(56);
        m_InterludeAutoFeedShow = GetValue(57);
        m_InterludeFoodCostTime = GetValue(58);
        m_InterludeFoodDamageParm = GetValue(59);
        m_InterludeFoodHpParm = GetValue(61);
        m_InterludePerfectRecoverRate = GetValue(62);
        m_InterludePerfectRateAdd = GetValue(63);
        m_InterludePerfectRefTime = GetValue(64);
        m_InterludePerfectResetTime = GetValue(65);
        // Rows 66 to 74 are copied as raw integers.
        m_HpRecoverFrequency = GetValue(66);
        m_HpRecoverParm = GetValue(67);
        m_HpRecoverAddParm = GetValue(68);
        m_MayCreateSmallPigFrequency = GetValue(69);
        m_MayCreateSmallPigCondition = GetValue(70);
        m_SmallPigAtkInvalidOpenFrequency = GetValue(71);
        m_SmallPigAtkInvalidOpenRate = GetValue(72);
        m_SmallPigAtkInvalidOpenTime = GetValue(73);
        m_ExitGiftGetPerfectTime = GetValue(74);
        // An integer goes into a float field with no scaling: a stored 30 becomes 30.0.
        m_BarrageShowFrequency = GetValue(78);
        m_BarrageShowPing = GetValue(79);
        // Divided by 100 here, though the field comment speaks of per-ten-thousand.
        m_BarrageShowRate = GetValue(83) / 100.0f;
        // Row 84 is also unscaled. Rows 80 to 82 are read after rows 83 and 84.
        m_BarrageShowTime = GetValue(84);
        // This assignment replaces the field's initial value of 100 with row 80.
        m_StoryFinalLastTime = GetValue(80);
        m_StoryAliveConstTime = GetValue(81);
        m_StoryEatConstTime = GetValue(82);
        // Per-thousand: a stored 900 becomes 0.9.
        m_StoryLastRate = GetValue(85) / 1000.0f;
        // Row 86 is not scaled, unlike the rows on either side of it.
        m_StoryLastTime = GetValue(86);
        m_StoryShowAtkRate = GetValue(87) / 1000.0f;
        m_StoryShowHpRate = GetValue(88) / 1000.0f;
        // Row 89 goes unscaled into a float, while rows 87 and 88 are divided by 1000.
        m_StoryShowAlivePigRate = GetValue(89);
        // A new list replaces the previous one on each call, so entries from an earlier load do
        // not pile up.
        m_StoryShowAlivePigIdList = new List<int>();
        // Takes exactly seven IDs from rows 92 to 98; missing rows add -1 entries.
        for (int i = 0; i < 7; ++i)
        {
            // i runs from 0 to 6, so index 0 holds row 92 and index 6 holds row 98; the list
            // position always equals i.
            m_StoryShowAlivePigIdList.Add(GetValue(i + 92));
        }
        // Per-thousand: a stored 250 becomes 0.25.
        m_AdBuyRate = GetValue(99) / 1000.0f;
        m_AdBuyMoney = GetValue(100);
        m_AdBuyGem = GetValue(101);
        m_AdBuyPig = GetValue(102);
        m_AdBuyFood = GetValue(103);
        m_AdBuyImmortalId = GetValue(104);
        // Rows 100 to 105 are raw integers.
        m_AdRgBuyAppearCount = GetValue(105);
        // IDs 105 to 109 do not follow field order; the money count uses 109.
        m_AdMoneyAppearCount = GetValue(109);
        m_AdGemAppearCount = GetValue(106);
        m_AdPigAppearCount = GetValue(107);
        m_AdTimeSupplyAppearCount = GetValue(108);
        // Runner: speeds and heights in hundredths (1000 becomes 10.0), times in milliseconds.
        runningSpeedZ = GetValue(200) / 100.0f;
        // Per hundred: a stored 300 becomes 3.0.
        flyHeight = GetValue(201) / 100.0f;
        // Milliseconds to seconds: a stored 600 becomes 0.6.
        flyTime = GetValue(202) / 1000.0f;
        slideTime = GetValue(203) / 1000.0f;
        specActionCheckTime = GetValue(204) / 1000.0f;
        checkIdleActionTime = GetValue(205) / 1000.0f;
        // Row 206 stays an unscaled integer.
        idleActionRate = GetValue(206);
        // Track: distances and speeds in hundredths, so 20000 becomes 200 units.
        PlatformMaxRunDistance = GetValue(207) / 100.0f;
        // These distances follow the same per-hundred rule as the line before.
        BossMaxRunDistance = GetValue(208) / 100.0f;
        SisterMaxRunDistance = GetValue(209) / 100.0f;
        BarkDistance = GetValue(210) / 100.0f;
        SpeedDistance = GetValue(211) / 100.0f;
        SpeedValue = GetValue(212) / 100.0f;
        PlatformMaxSpeed = GetValue(213) / 100.0f;
        ObstacleDisappearDistance = GetValue(214) / 100.0f;
        // Rows 215 to 219 are map IDs and are copied unscaled.
        FirstMapId = GetValue(215);
        EndMapId = GetValue(216);
        SisterMapId = GetValue(217);
        GuideMapId = GetValue(218);
        GuideEndMapID = GetValue(219);
        // Milliseconds to seconds: a stored 3000 becomes 3.0.
        ScrollStartTime = GetValue(220) / 1000.0f;
        MagicInvincibleTime = GetValue(221) / 1000.0f;
        ComboContinueTime = GetValue(222) / 1000.0f;
        // Percentage points added to a base of 100, so no scaling is applied here.
        MapDoubleKeepTime = GetValue(223);
        // Rows 224 to 226 are unscaled integers stored in float fields.
        MoneyRouderOfVIP = GetValue(224);
        MatchingRouderOfVIP = GetValue(225);
        ShopMakeUpBoxCoin = GetValue(226);
        BoxMagicCoinLoot = GetValue(227);
        MagicBoxItemLoot = GetValue(228);
        // Rows 227 to 238 are copied as raw integers.
        NpcBrokenCount = GetValue(229);
        NpcBrokenAddScoreCount = GetValue(230);
        NpcBrokenScore = GetValue(231);
        LootDistance = GetValue(232);
        LootDistanceRandomId = GetValue(233);
        DistancePetID = GetValue(234);
        DistancePetMinLimit = GetValue(235);
        GoalPetID = GetValue(236);
        GoalPetDistance = GetValue(237);
        ReliveCost = GetValue(238);
        // The pet model position and scale are per hundred: a stored 150 becomes 1.5, and a
        // missing scale row gives -0.01.
        PetModelPosX = GetValue(239) / 100.0f;
        PetModelPosY = GetValue(240) / 100.0f;
        PetModelPosZ = GetValue(241) / 100.0f;
        PetModelScale = GetValue(242) / 100.0f;
        // Per hundred: a stored 250 becomes 2.5.
        CostForMinute = GetValue(243) / 100.0f;
        SecondCostModulus = GetValue(244) / 100.0f;
        BuyPetItemID = GetValue(245);
        // The collection distances and the effect scale are per hundred.
        distanceOfAutoCollection = GetValue(246) / 100.0f;
        distanceOfForceCollection = GetValue(247) / 100.0f;
        effectDoubleScale = GetValue(248) / 100.0f;
        // Rows 249 and 250 are per thousand, but row 251 on the line after is per hundred. So a
        // stored 300 gives 0.3 for the first two and 3.0 for the third.
        QUEST_START_DELAY = GetValue(249) / 1000.0f;
        QUEST_IN_DEALY = GetValue(250) / 1000.0f;
        QUEST_SHOWMAP_DELAY = GetValue(251) / 100.0f;
        QUEST_LOOP_ID = GetValue(252);
        RESOURCE_LENGTH = GetValue(253);
        // Milliseconds to seconds.
        ContinueTime = GetValue(254) / 1000.0f;
        // Per hundred: a stored 250 gives 2.5 extra rounds.
        WheelExtraRounds = GetValue(255) / 100.0f;
        WheelLootCost = GetValue(256);
        WheelLootID = GetValue(257);
        // Milliseconds to seconds.
        FlyAlphaTime = GetValue(258) / 1000.0f;
        // Rows 259 to 268 are amounts and item IDs, copied unscaled.
        Money1 = GetValue(259);
        MoneyItemID1 = GetValue(260);
        MoneyItemID2 = GetValue(261);
        SMoney1 = GetValue(262);
        SMoney2 = GetValue(263);
        SMoney3 = GetValue(264);
        SMoneyItemID1 = GetValue(265);
        SMoneyItemID2 = GetValue(266);
        SMoneyItemID3 = GetValue(267);
        SMoneyItemID4 = GetValue(268);
        NoviceGiftItemID = GetValue(269);
        NoviceGiftItemIDR18 = GetValue(270);
        // Rows 271 to 285 are copied as plain integers.
        VIPRoleID = GetValue(271);
        // Keys of Public_GlobalString rows; the max keys are never picked.
        mincounttips = GetValue(272);
        maxcounttips = GetValue(273);
        mincountjoke = GetValue(274);
        maxcountjoke = GetValue(275);
        InitMoney = GetValue(276);
        InitSmoney = GetValue(277);
        ItemTypeCount = GetValue(278);
        VIPGiftCount = GetValue(279);
        noviceVip = GetValue(280);
        upgradePackageVIP = GetValue(281);
        vipCate = GetValue(282);
        MALL_PRICE_INDEX_VIP = GetValue(283);
        MALL_PRICE_INDEX_ALL_ROLE = GetValue(284);
        MALL_PRICE_INDEX_ALL_PET = GetValue(285);
        // Rows 286 to 293 are copied as raw integers.
        aac = GetValue(286);
        aaf = GetValue(287);
        ࢁ = GetValue(288);
        yy = GetValue(289);
        ࢧ = GetValue(290);
        ࢎ = GetValue(291);
        ࠆ = GetValue(292);
        yz = GetValue(293);
        // Rows 294 and 295 are per thousand, rows 296 to 299 are per hundred, and rows 300 and 301
        // are per thousand again. So a stored 1500 gives 1.5 in the first group and 15.0 in the
        // second.
        za = GetValue(294) / 1000.0f;
        zb = GetValue(295) / 1000.0f;
        zc = GetValue(296) / 100.0f;
        ࡹ = GetValue(297) / 100.0f;
        ࢡ = GetValue(298) / 100.0f;
        ࢨ = GetValue(299) / 100.0f;
        ty = GetValue(300) / 1000.0f;
        tz = GetValue(301) / 1000.0f;
        // A new list is built on each call, replacing the previous one.
        loginpacks = new List<int>();
        // Takes exactly five IDs from rows 310 to 314, one per login day.
        for (int i = 0; i < 5; ++i)
        {
            // Index 0 is row 310 and index 4 is row 314. initValue reads none of rows 302 to 309.
            loginpacks.Add(GetValue(i + 310));
        }
    }

    /// <summary>
    /// -1 means a missing row, so a real value of -1 cannot be told apart from it.
    /// </summary>
    public int GetValue(int id)
    {
        // TryGetValue does a single lookup and does not throw on an unknown ID.
        GlobaValueTemplate temp;
        if (m_temp.TryGetValue(id, out temp))
        {
            // Only the Parameter column is returned; Text is not read here.
            return temp.Parameter;
        }
        return -1;
    }
    /// <summary>
    /// The fields below are written only by initValue and hold C# defaults until Load has run,
    /// except where a field has an initializer.
    /// </summary>
    public int m_firstLevel;// 初始关卡
    public int m_finalLevel;// 最后一关
    /// <summary>
    /// Not read from the CSV; keeps this default unless set elsewhere.
    /// </summary>
    public int m_defaultFinalLevel = 5;
    public int m_mrID;// 先生ID
    public int m_mrsID;// 夫人ID
    public int m_ladyID;// 单身贵族ID
    public int m_cutePigUseItemID;// 宝贝吃道具触发故事ID
    public int m_cowID;// 奶牛ID
    public int m_pigID;// 猪ID
    public int m_sheepID;// 绵羊ID
    public int m_chickID;// 鸡ID
    public int m_duckID;// 鸭ID
    public int m_robotID;// 钢铁侠ID
    /// <summary>
    /// Set from row 3 divided by 100.
    /// </summary>
    public float m_pigVpRate;// 猪成长所需VP提升比例
    public float m_pigHpRate;              // 猪成长体力提升百分比                
    public int m_pigBaseHp;          // 猪基础体力值                
    public int m_basePigSpawnVp;        // 基础猪掉落VP              
    public float m_npcPigGroupHpRate;        // 猪团Hp编组系数  敌方钢铁侠护卫、敌方猪队团体hp加成(实际意义按照策划设定)
    public float m_npcPigAtkSpeedRate;      // 敌方钢铁侠护卫、敌方猪队攻速加成
    public float m_npcPigMoveSpeedRate;     // 敌方钢铁侠护卫、敌方猪队移速加成(实际意义按照策划设定)        
    /// <summary>
    /// A float field that receives row 10 unscaled.
    /// </summary>
    public float m_npcPigBaseHp;      // 敌方钢铁侠护卫、敌方猪队基础体力
    public int m_npcPigBaseDamage;      // 敌方钢铁侠护卫、敌方猪队基础攻击力
    public int m_npcPigBaseSpawnVp;     // 敌方钢铁侠护卫、敌方猪队掉落VP
    public float m_npcPigBaseReduceTimeRate;    // 敌方钢铁侠护卫、敌方猪队减少束监狱时间加成
    public int m_refreshCoinID;         // 刷新道具ID        
    public int m_foodID1;       // 食物1ID
    public int m_foodID2;       // 食物2ID
    public int m_foodID3;       // 食物3ID
    public int m_foodID4;       // 食物4ID
    public int m_foodID5;       // 食物5ID
    public int m_OnlyOneSubsection;// 死命吃食物区域开始时显示X秒
    /// <summary>
    /// Row 29 divided by 1000.
    /// </summary>
    public float m_NextSectionChoseOneSecond; // 下段区域不需要玩家选择X秒
    public float m_SubsectionChoseTime;         // 奶牛出现选择时间，不选择就自动选择左边
    public int m_SubsectionChoseRemind;     // 未做选择，提示文字X秒    
    public int m_BaseHotSpotResidentDamage;     // HOSPOT默认死亡伤害区域单点分组伤害        
    public int m_commonLootNumber;      // 战利品平均分配数目
    public float m_OnlyOneSubsectionDamageToTarsk;    // 死命吃食物区域概率分配金币百分比
    public float m_MustSelectCowDamageToTargetValue;  // 必须选择奶牛，伤害给奶牛分配金币数
    public float m_MustSelectCowDamageToTargetRefDamage;  // 必须选择奶牛，伤害给奶牛分配伤害的百分比
    public int m_OnlyChoseOne_ExitCowTime;   // 单选禁闭模式，离开前X秒检查攻速到条件，调整奶牛            
    public int m_OnlyChoseOne_ExitCowRate;     // 奶牛控制区域可以切换次数            
    public float m_OnlyChoseOne_CowAtkDownRate ;        // 奶牛攻速降低            
    public float m_OnlyChoseOne_CowMoveDownRate;       // 奶牛移速降低
    public float m_OnlyChoseOne_CowVpDownRate;     // 奶牛成长速度降低  
    public float m_OnlyChoseOne_CowTimeDownRate;        // 奶牛禁闭时间减少
    public float m_OnlyChoseOne_CowDamageDownRate;      // 奶牛时代伤害减少
    public float m_OnlyChoseOne_PigAddRate;      // 小猪伤害提升
    public float m_OnlyChoseOne_PigAtkDownRate; // 小猪攻击速度降低    
    public float m_GiftRareMinRate;       // 礼物品质最小转换一次提升概率
    public int m_GiftRareMaxRate;       // 礼物品质最大转换一次提升概率
    public int m_GiftRareDownRate;      // 礼物品质每次降低几率
    public int m_GiftLootRareQualityUpRate;        // 战利品品质提升概率
    public int m_GiftLootRareQualityDownRate;        // 战利品品质降低概率
    public int m_NextFloorDropIncreaseERareRate;        // 战利品下一层提高几率史诗基础几率                
    public int m_NextFloorDropIncreaseSRareRate;        // 战利品下一层提高几率超级基础几率
    public int m_RefreshGiftFrequency;      // 刷新物品次数
    public int m_CommonLootPingRate;        // 礼物刷新次数开出来普通战利品机率
    public int m_RareLootPingRate;      // 礼物刷新次数开出来稀有战利品机率
    public int m_EpicLootPingRate;      // 礼物刷新次数开出来史诗战利品机率
    public int m_SuperLootPingRate;     // 礼物刷新次数开出来超级战利品机率    
    public int m_InterludeMustBuyItem;      // 交叉部分必购道具
    public int m_InterludeMustBuyItemRefTime;// 交叉部分购买必购物品后刷新时间
    public int m_InterludeBuyItemTime;      // 交叉部分普通道具购买后刷新时间
    public int m_InterludeAutoFeedShow;     // 到交叉部分，离结束还有X秒后显示自动喂食
    public int m_InterludeFoodCostTime;     // 食用道具X秒结算
    public int m_InterludeFoodDamageParm;   // 道具伤害系数
    public int m_InterludeFoodHpParm;       // 道具回血系数
    public int m_InterludePerfectRecoverRate;   // 奶牛和小猪生病X秒概率判定是否可重置完美喂食，概率值
    public int m_InterludePerfectRateAdd;       // 奶牛和小猪生病X秒概率判定是否可重置完美喂食，概率系数
    public int m_InterludePerfectRefTime;       // 喂食X秒后刷新奶牛和小猪生病X秒概率判定是否可重置完美喂食本次表现
    public int m_InterludePerfectResetTime;     // 奶牛和小猪生病X秒可重置完美喂食，再经过了Y秒
    public int m_HpRecoverFrequency;            // 奶牛小猪恢复周期 
    public int m_HpRecoverParm;                 // 奶牛小猪恢复生病过程中生命值公式参数
    public int m_HpRecoverAddParm;              // 每轮概率赠送生命值为总体力值的百分比
    public int m_MayCreateSmallPigFrequency;    // 可出现小猪判定周期
    public int m_MayCreateSmallPigCondition;    // 可出现小猪判定周期
    public int m_SmallPigAtkInvalidOpenFrequency; // 小猪无视禁制判定周期
    public int m_SmallPigAtkInvalidOpenRate;    // 小猪无视禁制概率
    public int m_SmallPigAtkInvalidOpenTime;    // 小猪无视禁制X秒
    public int m_ExitGiftGetPerfectTime;        // 退出朝向战利品面板时，已完成X钓的玩家会获得奖励
    public float m_BarrageShowFrequency;          // 弹幕出现判定周期
    public int m_BarrageShowPing;               // 弹幕出现频道
    public float m_BarrageShowRate;              // 弹幕出现概率万分比
    public float m_BarrageShowTime;               // 弹幕播放出现X秒
    /// <summary>
    /// Its default 100 is always overwritten by initValue, which becomes -1 if row 80 is missing.
    /// </summary>
    public int m_StoryFinalLastTime = 100;            // 最后的结局留下小猪数量会丢失型结局持续X秒
    public int m_StoryAliveConstTime;           // 同结局编号下才累加生存存活时间
    public int m_StoryEatConstTime;             // 同结局编号下玩家喂食的道具总数用于结算
    public float m_StoryLastRate;                // 生存型结局持续进度保留                        
    public float m_StoryLastTime;                 // 连续X秒达到生存结局时间即可判定为生存结局
    public float m_StoryShowAtkRate;             // 被圈禁王子N天，小猪攻击达到X%可出现该分支结局
    public float m_StoryShowHpRate;              // 被圈禁王子N天，小猪体力回复达到X%可出现该分支结局
    public float m_StoryShowAlivePigRate;         // 被圈禁王子N天，小猪数量未丢失出现该分支结局的概率
    /// <summary>
    /// Seven entries after Load, from rows 92 to 98; null before Load.
    /// </summary>
    public List<int> m_StoryShowAlivePigIdList;    // 可出现时代之王结局的小猪编号列表
    public float m_AdBuyRate;                     // 交叉区出现领取广告物品判定概率
    public int m_AdBuyMoney;                    // 交叉区领取广告物品—金币
    public int m_AdBuyGem;                      // 交叉区领取广告物品—钻石
    public int m_AdBuyPig;                      // 交叉区领取广告物品—小猪掉落率
    public int m_AdBuyFood;                     // 交叉区领取广告物品—食物加成
    public int m_AdBuyImmortalId;               // 交叉区领取广告物品—宝贝奶瓶ID
    public int m_AdMoneyAppearCount;            // 到交叉区前剩余交叉区数能获得领取广告物品金币条件
    public int m_AdGemAppearCount;              // 到交叉区前剩余交叉区数能获得领取广告物品钻石条件
    public int m_AdPigAppearCount;              // 到交叉区前剩余交叉区数能获得领取广告物品小猪条件
    public int m_AdTimeSupplyAppearCount;       // 到交叉区前剩余交叉区数能获得领取广告物品食物加成条件
    public int m_AdRgBuyAppearCount;            // 到交叉区你前剩余交叉区数能获得领取广告物品宝贝奶瓶条件
    /// <summary>
    /// Rows 200 to 206, scaled as set in initValue.
    /// </summary>
    public float runningSpeedZ;
    public float flyHeight;
    public float flyTime;
    public float slideTime;
    public float specActionCheckTime;
    public float checkIdleActionTime;
    public int idleActionRate;
    public float PlatformMaxRunDistance;
    public float BossMaxRunDistance;
    public float SisterMaxRunDistance;
    public float BarkDistance;
    public float SpeedDistance;
    public float SpeedValue;
    public float PlatformMaxSpeed;
    public float ObstacleDisappearDistance;
    public int FirstMapId;
    public int EndMapId;
    public int SisterMapId;
    public int GuideMapId;
    public int GuideEndMapID;
    public float ScrollStartTime;
    public float MagicInvincibleTime;
    public float ComboContinueTime;
    public float MapDoubleKeepTime;
    public float MoneyRouderOfVIP;
    public float MatchingRouderOfVIP;
    public float ShopMakeUpBoxCoin;
    public int BoxMagicCoinLoot;
    public int MagicBoxItemLoot;
    public int NpcBrokenCount;
    public int NpcBrokenAddScoreCount;
    public int NpcBrokenScore;
    public int LootDistance;
    public int LootDistanceRandomId;
    public int DistancePetID;
    public int DistancePetMinLimit;
    public int GoalPetID;
    public int GoalPetDistance;
    public int ReliveCost;
    public float PetModelPosX;
    public float PetModelPosY;
    public float PetModelPosZ;
    public float PetModelScale;
    public float CostForMinute;
    public float SecondCostModulus;
    public int BuyPetItemID;
    public float distanceOfAutoCollection;
    public float distanceOfForceCollection;
    public float effectDoubleScale;
    public float QUEST_START_DELAY;
    public float QUEST_IN_DEALY;
    public float QUEST_SHOWMAP_DELAY;
    public int QUEST_LOOP_ID;
    public int RESOURCE_LENGTH;
    public float ContinueTime;
    public float WheelExtraRounds;
    public int WheelLootCost;
    public int WheelLootID;
    public float FlyAlphaTime;
    public int Money1;
    public int MoneyItemID1;
    public int MoneyItemID2;
    public int SMoney1;
    public int SMoney2;
    public int SMoney3;
    public int SMoneyItemID1;
    public int SMoneyItemID2;
    public int SMoneyItemID3;
    public int SMoneyItemID4;
    public int NoviceGiftItemID;
    public int NoviceGiftItemIDR18;
    public int VIPRoleID;
    public int mincounttips;
    public int maxcounttips;
    public int mincountjoke;
    public int maxcountjoke;
    public int InitMoney;
    public int InitSmoney;
    public int ItemTypeCount;
    public int VIPGiftCount;
    public int noviceVip;
    public int upgradePackageVIP;
    public int vipCate;
    public int MALL_PRICE_INDEX_VIP;
    public int MALL_PRICE_INDEX_ALL_ROLE;
    public int MALL_PRICE_INDEX_ALL_PET;
    public int aac;
    public int aaf;
    public int ࢁ;
    public int yy;
    public int ࢧ;
    public int ࢎ;
    public int ࠆ;
    public int yz;
    public float za;
    public float zb;
    public float zc;
    public float ࡹ;
    public float ࢡ;
    public float ࢨ;
    public float ty;
    public float tz;
    /// <summary>
    /// Null before Load; afterwards it holds exactly five entries, one per row from 310 to 314.
    /// </summary>
    public List<int> loginpacks;
}

/// <summary>
/// CSV表内，平时关心的条目
/// </summary>
[Obfuscation(Exclude = true)]
class GlobaValueTemplate
{
    /// <summary>
    /// The row's ID, which the key property returns.
    /// </summary>
    public int ID;
    public string Text;
    /// <summary>
    /// An integer column, so fractional tuning values are stored scaled up and initValue divides
    /// them back by 100 or 1000.
    /// </summary>
    public int Parameter;
    public int key
    {
        get { return ID; }
    }
}
