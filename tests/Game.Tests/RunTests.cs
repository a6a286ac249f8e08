/*
 * Plays runs in a game session from character select to the result, driving the runner with keys
 * and frames and reading its transform, collider, animation and private fields by reflection.
 * AtSelect, GuidePause and PastGuide build on one another, each stepping a fresh save one stage
 * further into the guide run, and take an optional callback that edits the save before Start. Some
 * tests call manager methods directly, such as map unloading, triggers, distortion easing and
 * loot, with no run in progress. Most tests wait with FramesUntil and large frame limits because
 * map variants and loot depend on the clock.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using Xunit;

/// <summary>
/// The run, from Start on character select to the result. A fresh save's first run is the guide run:
/// it stops after the opening until the jump key. The maps are fixed; which map of a group comes (a
/// quest or boss variant) and the loot depend on the clock, so the tests wait for what they check.
/// </summary>
public class RunTests
{
    /// <summary>
    /// Path prefixes for the run's dialogs; child names are appended to them.
    /// </summary>
    const string Hud = "PlayMainDialog(Clone)/";
    const string Relive = "PlayReliveDialog(Clone)/";
    const string Result = "ResultDialog(Clone)/";
    const string Tutorial = "TutorialDialog(Clone)/";

    /// <summary>A fresh save on its first visit to character select, where the guide shows Start.</summary>
    static GameSession AtSelect()
    {
        // A fresh save's first Start on the login screen shows the guide's own Start button on
        // character select.
        GameSession game = new GameSession().ToLogin();
        game.Do("click LoginSelectDialog(Clone)/BtnStart");
        Assert.True(game.FramesUntil(() => game.IsActive(Tutorial + "BtnStart(Clone)")));
        return game;
    }

    /// <summary>A fresh save on the guide run, stopped at the jump tip after the opening.</summary>
    static GameSession GuidePause(Action<GameSession> beforeStart = null)
    {
        GameSession game = AtSelect();
        // The callback runs before Start, so the save changes it makes apply to the run that is
        // about to load.
        if (beforeStart != null) beforeStart(game);
        game.Do("click " + Tutorial + "BtnStart(Clone)");
        Assert.True(game.FramesUntil(() => game.IsActive(Tutorial + "TextureUp")));
        return game;
    }

    /// <summary>The guide run once its guide maps are passed: from here it is a plain run.</summary>
    static GameSession PastGuide(Action<GameSession> beforeStart = null)
    {
        GameSession game = GuidePause(beforeStart);
        // Space answers the jump tip; TextureEnd showing means the guide maps are passed.
        game.Do("key Space");
        Assert.True(game.FramesUntil(() => game.IsActive(Tutorial + "TextureEnd")));
        return game;
    }

    static void UntilRelive(GameSession game)
    {
        // The limit is large because a run lasts until the runner hits something.
        Assert.True(game.FramesUntil(() => game.IsActive(Relive + "BtnClose"), 8000));
    }

    static int Number(GameSession game, string path)
    {
        // Distance labels end in M, so "100M" parses as 100; other labels parse as they are.
        return int.Parse(game.Label(path).TrimEnd('M'));
    }

    static string Sprite(GameSession game, string path)
    {
        return game.Find(path).GetComponent(game.Type("UISprite")).spriteName;
    }

    static dynamic Runner(GameSession game)
    {
        return game.Get("PlayerController").GetTransform();
    }

    static object Field(object obj, string name)
    {
        // Reads a private instance field; it is used for manager and controller fields the game
        // exposes no other way.
        return obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
    }

    /// <summary>Gives a loaded map file other text, as a map config of the data could have.</summary>
    static void SetMapText(GameSession game, string url, string text)
    {
        // The bundle manager's private pool is keyed by url, and the entry's _text field is what
        // later reads of the map get.
        object entry = ((IDictionary)Field(game.Get("VFS.AssetBundleManager"), "pool"))[url];
        entry.GetType().GetField("_text").SetValue(entry, text);
    }

    [Fact]
    public void StartLoadsTheRunAndPlaysTheOpening()
    {
        GameSession game = AtSelect();
        game.Do("click " + Tutorial + "BtnStart(Clone)");
        Assert.True(game.IsActive("LoadingDialog(Clone)"));

        Assert.True(game.FramesUntil(() => game.IsActive("PlayMainDialog(Clone)") && !game.IsActive("LoadingDialog(Clone)")));
        Assert.False(game.IsActive(Hud + "PanelLife"));
        Assert.False(game.IsActive(Hud + "BtnPass"));
        Assert.True(game.FramesUntil(() => game.IsActive(Tutorial + "TextureUp")));
        Assert.True(game.IsActive(Hud + "PanelLife/BtnStop"));
        game.Do("frames 60");
        Assert.Equal("0", game.Label(Hud + "SpriteScoreInfo/Label"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void AMapWithoutGroundIsNeitherBuiltNorAwaitedAndTheStartGoesOn()
    {
        GameSession game = AtSelect();
        // "[]" gives map 1002 no ground, so it is neither built nor awaited.
        SetMapText(game, "media/Map/Map_1002.txt", "[]");
        game.Do("click " + Tutorial + "BtnStart(Clone)");
        bool started = false;
        // The wait runs on a background thread joined for 60 seconds, so a hang fails the test
        // instead of stalling the whole run.
        Thread start = new Thread(() => started = game.FramesUntil(() => game.IsActive(Tutorial + "TextureUp"))) { IsBackground = true };
        start.Start();
        Assert.True(start.Join(TimeSpan.FromSeconds(60)) && started);
        // Only the guide's first map was built, so it alone waits to be passed.
        Assert.Single((ICollection)Field(game.Get("PlatformManager"), "mapWillDisappearList"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void UnloadingASceneGoesPastAPreloadRowWithoutAResource()
    {
        GameSession game = GuidePause();
        Type row = game.Type("MapPreLoadTemplate");
        // Builds a List of the game's MapPreLoadTemplate type by reflection, with one row that has
        // no resource and one coin row after it.
        IList rows = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(row));
        foreach (string resource in new[] { null, "media/Entity/Item/Coin_01.dat" })
        {
            object r = Activator.CreateInstance(row);
            row.GetField("Resource").SetValue(r, resource);
            rows.Add(r);
        }
        game.Get("PlatformManager").UnloadSence((dynamic)rows);
        game.Get("ObstacleManager").UnloadSence((dynamic)rows);
        IDictionary pool = (IDictionary)Field(game.Get("ObstacleManager"), "obstalcleInBuffer");
        // The coin's buffer is empty, so unloading went past the row without a resource and still
        // released the coin row.
        Assert.Empty((ICollection)pool["media/Entity/Item/Coin_01.dat"]);
    }

    [Fact]
    public void RunningRaisesDistanceScoreAndCoinsAndABoxFliesToItsCounter()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        // The box counter stays at 0 while the box is flying and becomes 1 once it has landed.
        Assert.True(game.FramesUntil(() => game.IsActive(Hud + "SpriteFlyBox(Clone)")));
        Assert.Equal("0", game.Label(Hud + "PanelBox/LabelBoxCount"));
        Assert.True(game.FramesUntil(() => !game.IsActive(Hud + "SpriteFlyBox(Clone)"), 60));
        Assert.Equal("1", game.Label(Hud + "PanelBox/LabelBoxCount"));

        Assert.True(game.FramesUntil(() => game.Label(Hud + "PanelNotice/SpriteNotice/LabelNotice") == "100M"));
        int score = Number(game, Hud + "SpriteScoreInfo/Label");
        // When the 100M notice shows, the score is at least 200 and some coins have been picked
        // up.
        Assert.True(score >= 200);
        Assert.True(Number(game, Hud + "SpriteCoinInfo/Label") > 0);
        Assert.True(game.FramesUntil(() => Number(game, Hud + "SpriteScoreInfo/Label") > score, 600));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void APitInTheLaneEndsTheRunWithADropDeath()
    {
        // Map_2's track has a pit (DeathBox) in the left lane, 15 units past the segment's start.
        GameSession game = PastGuide();
        // GameObject.Find returns null until the pit's track segment exists, so the condition
        // checks for null first.
        Func<dynamic> pit = () => game.Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "Track_02(Clone)" });
        // Moving left once the segment starts below z 8 puts the runner in the pit's lane before
        // the pit, which is 15 units further on.
        Assert.True(game.FramesUntil(() => (object)pit() != null && (float)pit().transform.position.z < 8f));
        game.Do("key A");
        UntilRelive(game);
        // The drop animation, and not another death, is what ends this run.
        Assert.True(Runner(game).GetComponent(game.Type("UnityEngine.Animation")).IsPlaying("Act_Drop_01"));
        Assert.NotEqual("shengming0", Sprite(game, Hud + "PanelLife/SpriteLife"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void KeysChangeLaneJumpAndSlide()
    {
        GameSession game = PastGuide();
        // Lanes are 2 units apart around 0: A moves to -2, D back to 0, RightArrow to 2 and
        // LeftArrow back to 0.
        foreach (var (key, x) in new[] { ("A", -2f), ("D", 0f), ("RightArrow", 2f), ("LeftArrow", 0f) })
        {
            game.Do("key " + key);
            game.Do("frames 20");
            Assert.Equal(x, (float)Runner(game).position.x);
        }
        foreach (string key in new[] { "W", "Space", "UpArrow" })
        {
            game.Do("key " + key);
            game.Do("frames 15");
            // Each jump key lifts the runner above 1 within 15 frames and it lands back at exactly
            // 0 within 60.
            Assert.True((float)Runner(game).position.y > 1f);
            Assert.True(game.FramesUntil(() => (float)Runner(game).position.y == 0f, 60));
        }
        foreach (string key in new[] { "S", "DownArrow" })
        {
            game.Do("key " + key);
            dynamic collider = Runner(game).GetComponent(game.Type("UnityEngine.CapsuleCollider"));
            // A slide halves the collider from 2 to 1 at once, and 60 frames later it is back to
            // full height.
            Assert.Equal(1f, (float)collider.height);
            game.Do("frames 60");
            Assert.Equal(2f, (float)collider.height);
        }
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void PowerUpButtonSpendsASavedItemAndAnEmptyOneOpensTheMall()
    {
        // The save holds 3 of item 1, which the magnet button shows and spends.
        GameSession game = PastGuide(g => g.Get("RoleDataManager").UpdateItem(1, 3));
        Assert.Equal("3", game.Label(Hud + "PanelUseItem/BtnMagnet/Label"));
        game.Do("click " + Hud + "PanelUseItem/BtnMagnet");
        Assert.Equal("2", game.Label(Hud + "PanelUseItem/BtnMagnet/Label"));
        Assert.True(game.IsActive(Hud + "PanelBuffMagnet"));

        // With none saved, the double button opens the mall instead; the run stays paused while
        // the mall is open and goes on once it closes.
        game.Do("click " + Hud + "PanelUseItem/BtnDouble");
        Assert.True(game.IsActive("MallDialog(Clone)/PanelCommon"));
        string score = game.Label(Hud + "SpriteScoreInfo/Label");
        game.Do("frames 60");
        Assert.Equal(score, game.Label(Hud + "SpriteScoreInfo/Label"));
        game.Do("click MallDialog(Clone)/BtnClose");
        game.Do("frames 60");
        Assert.NotEqual(score, game.Label(Hud + "SpriteScoreInfo/Label"));
        Assert.Equal(0, game.ErrorCount);

        // The restarted save holds 2, so the spent magnet was saved.
        Assert.Equal(2, game.Restart().Get("RoleDataManager").GetItemCount(1));
    }

    [Fact]
    public void AFlightEarnedByBreakingBoxesIsFreeOnceWhileFlightsAreHeld()
    {
        GameSession game = PastGuide(g => g.Get("RoleDataManager").UpdateItem(4, 2));
        dynamic logic = game.Get("PlayLogic");
        dynamic box = ((dynamic)Activator.CreateInstance(game.Type("UnityEngine.GameObject"), "Box")).AddComponent(game.Type("EffectBase"));
        // Ten triggers of type 11 from a box leave the saved count at 2; using slot item 10
        // afterwards takes one saved flight, from 2 to 1.
        for (int i = 0; i < 10; i++) logic.OnOtherTrigger(11, 0, box);
        Assert.Equal(2, game.Get("RoleDataManager").GetItemCount(4));
        logic.UseSlotItem(10);
        Assert.Equal(1, game.Get("RoleDataManager").GetItemCount(4));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void StopPausesAndContinueResumes()
    {
        GameSession game = PastGuide();
        game.Do("click " + Hud + "PanelLife/BtnStop");
        string score = game.Label(Hud + "SpriteScoreInfo/Label");
        // The stop dialog's score may be a frame ahead of the HUD, so it only has to be at least
        // the HUD score.
        Assert.True(Number(game, "PlayStopDialog(Clone)/SpriteCurInfo/LabelScore") >= int.Parse(score));
        Assert.Equal(game.Label(Hud + "SpriteCoinInfo/Label"), game.Label("PlayStopDialog(Clone)/SpriteCurInfo/LabelMoney"));
        Assert.EndsWith("M", game.Label("PlayStopDialog(Clone)/SpriteCurInfo/LabelDes"));
        game.Do("frames 120");
        // The HUD score does not move during 120 paused frames.
        Assert.Equal(score, game.Label(Hud + "SpriteScoreInfo/Label"));

        game.Do("click PlayStopDialog(Clone)/BtnContinue");
        Assert.False(game.IsActive("PlayStopDialog(Clone)"));
        game.Do("frames 30");
        Assert.True(Number(game, Hud + "SpriteScoreInfo/Label") > int.Parse(score));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void AHitEndsTheRunAndTheReliveDialogOffersARevive()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        UntilRelive(game);
        // The first relive of a run is free, so gems stay at the fresh save's 20.
        Assert.Equal("shengming00", Sprite(game, Hud + "PanelLife/SpriteLife"));
        Assert.True(game.IsActive(Relive + "SpriteBG/BtnContinue/SpriteLabelNoCost"));
        game.Do("click " + Relive + "SpriteBG/BtnContinue");
        Assert.False(game.IsActive("PlayReliveDialog(Clone)"));
        Assert.Equal(20, game.Get("RoleDataManager").GetSmoney());

        UntilRelive(game);
        // The second relive costs 5 gems, taking 20 down to 15, and the run goes on.
        Assert.Equal("5", game.Label(Relive + "SpriteBG/BtnContinue/PanelCost/LabelCost"));
        game.Do("click " + Relive + "SpriteBG/BtnContinue");
        Assert.Equal(15, game.Get("RoleDataManager").GetSmoney());
        string score = game.Label(Hud + "SpriteScoreInfo/Label");
        game.Do("frames 30");
        Assert.NotEqual(score, game.Label(Hud + "SpriteScoreInfo/Label"));

        UntilRelive(game);
        // With 4 gems, under the cost of 5, Continue shows a notice instead, and the relive dialog
        // and the gems stay as they were.
        game.Get("RoleDataManager").UpdateSmoney(4);
        game.Do("click " + Relive + "SpriteBG/BtnContinue");
        Assert.True(game.IsActive("SystemNoticeDialog(Clone)/BtnOK"));
        Assert.True(game.IsActive(Relive + "BtnClose"));
        Assert.Equal(4, game.Get("RoleDataManager").GetSmoney());
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ClosingTheReliveShowsTheResultAndSavesTheCoins()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        UntilRelive(game);
        // Coins picked up during the run, read before the result replaces the HUD.
        int runCoins = Number(game, Hud + "SpriteCoinInfo/Label");
        game.Do("click " + Relive + "BtnClose");

        Assert.True(game.IsActive(Result + "BtnReplay"));
        Assert.EndsWith("M", game.Label(Result + "SpriteInfo/LabelDistance"));
        Assert.True(Number(game, Result + "SpriteInfo/LabelScore") > 0);
        Assert.Equal("+0", game.Label(Result + "SpriteInfo/LabelCoinBonus"));
        int coins = Number(game, Result + "SpriteInfo/LabelCoin");
        // The first loot line reads "Coins X" followed by a number, so the text after that prefix
        // is the loot coin count.
        int lootCoins = int.Parse(game.Label(Result + "PanelLoot/Loot0/LabelName").Substring("Coins X".Length));
        Assert.Equal(runCoins + lootCoins, coins);
        // A fresh save starts with 1000 money, and the result's coins are added to it; the restart
        // below checks that the total was saved.
        Assert.Equal(1000 + coins, game.Get("RoleDataManager").GetMoney());
        Assert.NotEqual("0", game.Label(Result + "SpriteRole/LabelLevel"));
        Assert.Equal(0, game.ErrorCount);

        Assert.Equal(1000 + coins, game.Restart().Get("RoleDataManager").GetMoney());
    }

    [Fact]
    public void AgainReplaysTheRunAndItsOpeningCanBeSkipped()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        UntilRelive(game);
        game.Do("click " + Relive + "BtnClose");
        game.Do("click " + Result + "BtnReplay");
        Assert.False(game.IsActive("ResultDialog(Clone)"));

        // A replayed run offers the skip button, and the life panel stays hidden until the opening
        // is skipped.
        Assert.True(game.FramesUntil(() => game.IsActive(Hud + "BtnPass")));
        Assert.False(game.IsActive(Hud + "PanelLife"));
        game.Do("click " + Hud + "BtnPass");
        Assert.False(game.IsActive(Hud + "BtnPass"));
        Assert.True(game.IsActive(Hud + "PanelLife/BtnStop"));
        // A replay starts with no coins from the run before.
        Assert.Equal("0", game.Label(Hud + "SpriteCoinInfo/Label"));
        Assert.True(game.FramesUntil(() => Number(game, Hud + "SpriteScoreInfo/Label") > 0, 120));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void BackGoesToCharacterSelectAndHomeToLogin()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        UntilRelive(game);
        game.Do("click " + Relive + "BtnClose");
        game.Do("click " + Result + "BtnBack");
        Assert.True(game.FramesUntil(() => game.IsActive("PlayerSelectDialog(Clone)/BtnStart")));
        Assert.False(game.IsActive("PlayMainDialog(Clone)"));

        // The select screen may show a locked role first; the kid is the unlocked one.
        Assert.True(game.FramesUntil(() =>
        {
            // FramesUntil calls this every frame, so it clicks right one role per frame until the
            // kid is shown.
            if (game.Label("PlayerSelectDialog(Clone)/SpriteRoleInfo/LabelName") == "Kid") return true;
            game.Do("click PlayerSelectDialog(Clone)/BtnRight");
            return false;
        }, 600));
        game.Do("click PlayerSelectDialog(Clone)/BtnStart");
        Assert.True(game.FramesUntil(() => game.IsActive(Hud + "BtnPass")));
        game.Do("click " + Hud + "BtnPass");
        // The box pool was emptied with the dialogs it lived under; a new box flies again.
        Assert.True(game.FramesUntil(() => game.Label(Hud + "PanelBox/LabelBoxCount") == "1"));
        UntilRelive(game);
        game.Do("click " + Relive + "BtnClose");
        game.Do("click " + Result + "BtnHome");
        Assert.True(game.FramesUntil(() => game.IsActive("LoginSelectDialog(Clone)/BtnStart")));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void TheQuestAndBossOfTheMapsComeUpInALongRun()
    {
        GameSession game = PastGuide();
        // Finds the boss by object name; it counts as present while Find returns an object.
        Func<bool> boss = () => game.Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "Boss_01(Clone)" }) != null;
        bool quest = false, questDone = false, bossCame = false, bossNotice = false, bossGone = false;
        Assert.True(game.FramesUntil(() =>
        {
            if (game.IsActive(Relive + "BtnClose"))
            {
                // Buys gems and relives on every death, so the run goes on long enough for the
                // quest and the boss.
                game.Get("RoleDataManager").UpdateSmoney(100);
                game.Do("click " + Relive + "SpriteBG/BtnContinue");
            }
            quest |= game.IsActive("QuestDialog(Clone)/PanelQuestInfo/LabelQuestInfo0")
                && game.Label("QuestDialog(Clone)/PanelQuestInfo/LabelQuestInfo0") == "Flowers 0/3";
            questDone |= quest && game.IsActive("QuestDialog(Clone)/TextureSuccess");
            bossNotice |= game.IsActive(Tutorial + "TextureBoss");
            // bossGone reads bossCame before this frame updates it, so the boss must have been
            // seen on an earlier frame and then be missing.
            bossGone |= bossCame && !boss();
            bossCame |= boss();
            return questDone && bossNotice && bossGone;
        }, 60000));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ASisterMapWithoutAQuestToGiveRunsAsAPlainMap()
    {
        GameSession game = PastGuide();
        dynamic quests = game.Get("QuestLogic");
        // With next quest 99, which the test expects no map to give, the run must go on once the
        // quest is reset to 0.
        quests.NextQuestID = 99;
        int after = 0;
        Assert.True(game.FramesUntil(() =>
        {
            if (game.IsActive(Relive + "BtnClose"))
            {
                game.Get("RoleDataManager").UpdateSmoney(100);
                game.Do("click " + Relive + "SpriteBG/BtnContinue");
            }
            // Counts frames after the reset; 600 of them with no errors show the map ran as a
            // plain one.
            if (quests.NextQuestID == 0) after++;
            return after > 600;
        }, 60000));
        Assert.Equal(0, game.ErrorCount);
    }

    /// <summary>
    /// The puppy at its top level adds 20 percent to the coins and makes the first relive of each run
    /// free; a second relive in the same run costs gems. The test hands the save a hatched puppy.
    /// </summary>
    [Fact]
    public void APetsPowersGiveACoinBonusAndOneFreeRelivePerRun()
    {
        GameSession game = PastGuide(g =>
        {
            // Pet 0 is marked as obtained and set to level 3 before the run starts.
            dynamic pet = g.Get("RoleDataManager").GetPetInst(0);
            pet.GetStatus = true;
            pet.PetLevel = 3;
            g.Get("RoleDataManager").UpdataCurPetID(1);
        });
        UntilRelive(game);
        game.Do("click " + Relive + "BtnClose");
        int coins = Number(game, Result + "SpriteInfo/LabelCoin");
        int bonus = Number(game, Result + "SpriteInfo/LabelCoinBonus");
        // The bonus is a fifth of the other coins: with 120 coins in all and a bonus of 20, (120 -
        // 20) / 5 gives 20.
        Assert.Equal((coins - bonus) / 5, bonus);
        Assert.Equal(1000 + coins, game.Get("RoleDataManager").GetMoney());

        game.Do("click " + Result + "BtnReplay");
        Assert.True(game.FramesUntil(() => game.IsActive(Hud + "BtnPass")));
        game.Do("click " + Hud + "BtnPass");
        UntilRelive(game);
        // The free relive comes back in the replayed run, and the one after it shows a cost.
        Assert.True(game.IsActive(Relive + "SpriteBG/BtnContinue/SpriteLabelNoCost"));
        game.Do("click " + Relive + "SpriteBG/BtnContinue");
        Assert.Equal(20, game.Get("RoleDataManager").GetSmoney());
        UntilRelive(game);
        Assert.True(game.IsActive(Relive + "SpriteBG/BtnContinue/PanelCost"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void StopIsRefusedDuringTheGuideAndWhileDying()
    {
        GameSession game = GuidePause();
        game.Do("key Space");
        game.Do("frames 30");
        // Stop does nothing during the guide, and it still does nothing once the life sprite shows
        // the dying state.
        game.Do("click " + Hud + "PanelLife/BtnStop");
        Assert.False(game.IsActive("PlayStopDialog(Clone)"));

        Assert.True(game.FramesUntil(() => Sprite(game, Hud + "PanelLife/SpriteLife") == "shengming00", 8000));
        game.Do("click " + Hud + "PanelLife/BtnStop");
        Assert.False(game.IsActive("PlayStopDialog(Clone)"));
        UntilRelive(game);
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void TheOpeningWalkEndsAtALowFrameRate()
    {
        GameSession game = AtSelect();
        game.Do("click " + Tutorial + "BtnStart(Clone)");
        dynamic player = game.Get("PlayerController");
        Assert.True(game.FramesUntil(() => (bool)Field(player, "_openingMoved")));
        // Frames of 75 ms step the walk 0.3 units at a time.
        FieldInfo timeScale = game.Type("UnityEngine.Time").GetField("timeScale");
        // Raising the time scale lengthens each frame; it is set back before any assertion, so a
        // failure does not leave later steps running fast.
        timeScale.SetValue(null, 4.5f);
        bool ended = game.FramesUntil(() => !(bool)Field(player, "_isInOpening"), 60);
        timeScale.SetValue(null, 1f);
        Assert.True(ended);
        Assert.True(game.FramesUntil(() => game.IsActive(Tutorial + "TextureUp")));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ARunnerAboveTheGroundFallsAsGravityPulls()
    {
        // Gravity is 16 units/s/s (a 2-unit jump peaks in 0.5 s), so a 4-unit drop takes about 0.71 s.
        GameSession game = PastGuide();
        dynamic player = game.Get("PlayerController");
        // Puts the runner 4 units above the ground through the private _currentPos, a Vector3
        // built by reflection.
        game.Type("PlayerController").GetField("_currentPos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player, Activator.CreateInstance(game.Type("UnityEngine.Vector3"), 0f, 4f, 0f));
        game.Do("frames 1");
        int frames = 1;
        while ((float)Runner(game).position.y > 0f && frames < 120)
        {
            game.Do("frames 1");
            frames++;
        }
        // Frames are 1/60 s, since 75 ms at time scale 4.5 is that; 0.71 s is about 43 frames, and
        // the range allows 5 either way.
        Assert.InRange(frames, 38, 48);
    }

    [Fact]
    public void ADeathMidSlideEndsTheSlide()
    {
        GameSession game = PastGuide();
        dynamic player = game.Get("PlayerController");
        // Sliding again every frame keeps the slide short of its time when the hit comes.
        Assert.True(game.FramesUntil(() =>
        {
            // Presses S whenever getState returns 0 and stops once it returns -1; the collider
            // must then be back to its full height of 2.
            if (player.getState() == 0) game.Do("key S");
            return player.getState() == -1;
        }, 8000));
        Assert.Equal(2f, (float)Runner(game).GetComponent(game.Type("UnityEngine.CapsuleCollider")).height);
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void PauseAndResumeKeepTheRunnersAnimationSpeed()
    {
        GameSession game = GuidePause();
        dynamic player = game.Get("PlayerController");
        dynamic run = Runner(game).GetComponent(game.Type("UnityEngine.Animation"))["Act_Run_01"];
        // The run speed is set to 1.5, so resuming must bring back 1.5 and not 1.
        player._playerAnimation.setRunSpeed(1.5f);
        player.Pause(true);
        Assert.Equal(0f, (float)run.speed);
        player.Pause(false);
        Assert.Equal(1.5f, (float)run.speed);
    }

    [Fact]
    public void TheTrackDistortionEasesToEachNewTarget()
    {
        GameSession game = new GameSession().ToLogin();
        dynamic distort = game.Get("DistortController");
        Func<string, float> value = name => (float)Field(distort, name);
        distort.Init();
        // Easing from zero toward the targets makes _dd positive after one update.
        distort.CrossFade(0, 1000);
        distort.Update();
        float y = value("_dd");
        Assert.True(y > 0f);
        // A map that changes only z leaves y easing on.
        distort.CrossFade(500, 1000);
        distort.Update();
        Assert.True(value("_dd") > y);
        // After a reset (a new run) the same targets ease in again.
        distort.reset();
        distort.CrossFade(500, 1000);
        distort.Update();
        Assert.True(value("_dz") > 0f && value("_dd") > 0f);
    }

    [Fact]
    public void AMagicBoxAwardShowsTheBoxIcon()
    {
        GameSession game = new GameSession().ToLogin();
        dynamic box = Activator.CreateInstance(game.Type("LootAward"), 4, 0, 1); // a box, as a distance goal of loot table 4 gives it
        Assert.Equal("MagicBox", box.GetIcon());
    }
}
