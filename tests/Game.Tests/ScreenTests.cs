/*
 * Drives a running game session through the screens reached from the login screen: tests click UI
 * paths, type into inputs and advance frames, then assert on labels, on which paths are active and
 * on values read from the game's managers. Each test starts with Login, which gives a fresh
 * session at the login screen. Open pairs a click with a bounded wait, so later steps never act on
 * a dialog that has not appeared yet. Persistence checks call Restart and go on with the session
 * it returns. Every test requires ErrorCount to be zero.
 */
using System;
using Xunit;

/// <summary>The screens opened from the login screen: mall, pets, wheel, achievements, settings, gift code, notices.</summary>
public class ScreenTests
{
    /// <summary>
    /// Prefixes are joined with child names. Row takes a trailing item index, so Row + "0/BtnBuy"
    /// is the buy button of the first grid item on the current tab.
    /// </summary>
    const string Mall = "MallDialog(Clone)/";
    const string Row = Mall + "PanelCommon/ScrollView/Grid/MallItem";
    const string Pet = "PetDialog(Clone)/";
    const string Notice = "SystemNoticeDialog(Clone)/";
    const string Wheel = "BenefitWheelDialog(Clone)/";
    const string Gift = "AchievementGiftDialog(Clone)/";
    const string Set = "SystemSetDialog(Clone)/";

    static GameSession Login()
    {
        return new GameSession().ToLogin();
    }

    /// <summary>Clicks, then runs frames until the path shows.</summary>
    static void Open(GameSession game, string click, string shows)
    {
        game.Do("click " + click);
        // The wait is capped at 120 frames and the path is the failure message, so a dialog that
        // never opens names itself in the test output.
        Assert.True(game.FramesUntil(() => game.IsActive(shows), 120), shows);
    }


    /// <summary>
    /// Returned as dynamic, so members such as GetMoney or GetItemCount are resolved at run time.
    /// </summary>
    static dynamic Role(GameSession game) { return game.Get("RoleDataManager"); }

    /// <summary>The info lines that `ui` shows.</summary>
    static string Info(GameSession game)
    {
        // Keeps the UI dump after the info dialog's node name. If that node is absent, Split
        // yields one element and indexing [1] throws.
        string rest = game.UI().Split("SystemInfoDialog(Clone)")[1];
        // Keeps only the unbroken run of lines right after the node that begin with a newline and
        // a space, stopping at the first line without the leading space. With no such lines it
        // matches the empty string.
        return System.Text.RegularExpressions.Regex.Match(rest, "^(\\r?\\n .*)*").Value;
    }

    [Fact]
    public void MallTabsListEachPageAndCoinAndGemBuysAreKeptAfterRestart()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnMall", Row + "0/BtnBuy");
        Assert.Equal("Magnet", game.Label(Row + "0/LabelName"));
        // Rows 0 and 3 are bought with the player's starting 1000 coins and 20 gems, leaving 700
        // and 15. The wheel test's three row-0 buys leave 100 coins, which shows row 0 is the
        // 300-coin item, so row 3 costs 5 gems.
        game.Do("click " + Row + "0/BtnBuy");
        game.Do("click " + Row + "3/BtnBuy");
        Assert.Equal("700", game.Label(Mall + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal("15", game.Label(Mall + "SpriteSmoneyInfo/LabelSmoney"));
        Assert.Equal("Owned: 1", game.Label(Row + "0/LabelOwn"));
        Assert.Contains("Got MagnetX1", Info(game));
        game.Do("click " + Mall + "TabGroup/TabItem1");
        Assert.Equal("Coin Bag", game.Label(Row + "0/LabelName"));
        game.Do("click " + Mall + "TabGroup/TabItem2");
        Assert.Equal("Milk", game.Label(Row + "0/LabelName"));
        // The third tab has fewer than four items, so its fourth row is inactive.
        Assert.False(game.IsActive(Row + "3"));
        Assert.Equal(0, game.ErrorCount);

        // The owned count and the spent coins must survive the restart.
        game = game.Restart();
        Open(game, "LoginSelectDialog(Clone)/BtnMall", Row + "0/BtnBuy");
        Assert.Equal("700", game.Label(Mall + "SpriteMoneyInfo/LabelMoney"));
        // The mall reopens on the first tab, where row 3's owned count is kept too.
        Assert.Equal("Owned: 1", game.Label(Row + "3/LabelOwn"));
    }

    [Fact]
    public void MallShortOfCoinsOffersTheTopUpAndARealMoneyItemGoesUnpaid()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnMall", Row + "2/BtnBuy");
        // Row 2 costs more than the coins held, so the buy opens the top-up notice instead of
        // buying.
        Open(game, Row + "2/BtnBuy", Notice + "BtnOK");
        Assert.Equal("5000 coins. Buy it for 10?", game.Label(Notice + "LabelNotice"));
        Assert.Equal(0, Role(game).GetItemCount(3));
        // OK trades 10 gems for 5000 coins: 1000 + 5000 = 6000 coins and 20 - 10 = 10 gems. Row
        // 2's item stays unbought.
        game.Do("click " + Notice + "BtnOK");
        Assert.Equal("6000", game.Label(Mall + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal("10", game.Label(Mall + "SpriteSmoneyInfo/LabelSmoney"));

        // Row 4 is paid with real money. The store refuses, and 30 frames later the balances and
        // the item count have not changed.
        Open(game, Row + "4/BtnBuy", Notice + "LabelNotice");
        Assert.True(game.ShowsStoreRefusal());
        game.Do("frames 30");
        Assert.Equal(6000, Role(game).GetMoney());
        Assert.Equal(10, Role(game).GetSmoney());
        Assert.Equal(0, Role(game).GetItemCount(3));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ATopUpBoughtWithGemsRunsWhatTheShortfallStopped()
    {
        GameSession game = Login();
        bool ran = false;
        Action then = () => ran = true;
        // The lambda's target and method are rebound to the game's own nested delegate type, which
        // is only known at run time, so the lambda itself could not be passed.
        dynamic op = Delegate.CreateDelegate(game.Type("MallLogic+NoticeUnconsumeContinueOp"), then.Target, then.Method);
        game.Get("MallLogic").NoticeUnconsume(1, 5000, op); // a caller short of 5000 coins, with what to do once topped up
        Assert.True(game.FramesUntil(() => game.IsActive(Notice + "BtnOK"), 120));
        // OK takes the top-up (1000 + 5000) and then calls the continuation, which sets ran.
        game.Do("click " + Notice + "BtnOK");
        Assert.Equal(6000, Role(game).GetMoney());
        Assert.True(ran);
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void PetIsBrowsedBoughtHatchedFedSummonedAndKeptAfterRestart()
    {
        GameSession game = Login();
        // The pet button first shows a second notice dialog; closing it reveals the pet dialog.
        Open(game, "LoginSelectDialog(Clone)/BtnPet", "SystemNoticeDialog2(Clone)/BtnClose");
        Open(game, "SystemNoticeDialog2(Clone)/BtnClose", Pet + "SpriteInfo/BtnGet");
        // Right then left comes back to the first pet, whose egg costs 800 coins: 1000 - 800 =
        // 200.
        game.Do("click " + Pet + "SpriteBG/BtnRight");
        Assert.Equal("Kitten", game.Label(Pet + "SpriteInfo/SpritePetInfo/LabelName"));
        game.Do("click " + Pet + "SpriteBG/BtnLeft");
        Assert.Equal("800", game.Label(Pet + "SpriteInfo/BtnGet/LabelCost"));
        game.Do("click " + Pet + "SpriteInfo/BtnGet");
        Assert.Equal(200, Role(game).GetMoney());
        game.Do("click " + Pet + "SpriteInfo/BtnHatch");
        Assert.Equal("0:0:59", game.Label(Pet + "LabelHatchTime"));
        // Pulling the hatch start back 30 seconds, then running 61 frames so the countdown
        // refreshes, leaves a label in the twenties of seconds.
        Role(game).GetPetInst(0).HatchTicks -= 30 * TimeSpan.TicksPerSecond; // half a minute goes by
        game.Do("frames 61");
        Assert.StartsWith("0:0:2", game.Label(Pet + "LabelHatchTime"));
        // Fast hatch finishes the egg for 1 gem: 20 - 1 = 19.
        game.Do("click " + Pet + "SpriteInfo/BtnHatchFast");
        Assert.Equal("Lv.1", game.Label(Pet + "SpriteInfo/SpritePetInfo/LabelLevel"));
        Assert.Equal(19, Role(game).GetSmoney());

        // The add button by the first other item opens the mall. After one buy and closing the
        // mall, the pet dialog shows that item's count as 1.
        Open(game, Pet + "PanelOtherItems/Sprite0/BtnAdd", Row + "0/BtnBuy");
        game.Do("click " + Row + "0/BtnBuy");
        game.Do("click " + Mall + "BtnClose");
        Assert.Equal("1", game.Label(Pet + "PanelOtherItems/Sprite0/Label"));
        // After feeding, the hatch-time label shows feed progress (1/3) instead of time.
        game.Do("click " + Pet + "SpriteInfo/BtnFeed");
        Assert.Equal("1/3", game.Label(Pet + "LabelHatchTime"));
        // Calling the pet swaps the call button for hide.
        game.Do("click " + Pet + "SpriteInfo/BtnCall");
        Assert.True(game.IsActive(Pet + "SpriteInfo/BtnHide"));
        Assert.Equal(0, game.ErrorCount);

        // After a restart the called pet still shows Hide and keeps its feed progress. Hiding it
        // sets the current pet ID back to 0.
        game = game.Restart();
        Open(game, "LoginSelectDialog(Clone)/BtnPet", "SystemNoticeDialog2(Clone)/BtnClose");
        Open(game, "SystemNoticeDialog2(Clone)/BtnClose", Pet + "SpriteInfo/BtnHide");
        Assert.Equal("1/3", game.Label(Pet + "LabelHatchTime"));
        game.Do("click " + Pet + "SpriteInfo/BtnHide");
        Assert.True(game.IsActive(Pet + "SpriteInfo/BtnCall"));
        Assert.Equal(0, Role(game).GetCurPetID());
    }

    [Fact]
    public void WheelRefusesTooFewCoinsAndASpinCostsItsPriceAndGrantsTheLootItLandsOn()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnMall", Row + "0/BtnBuy");
        // Three buys of the 300-coin row 0 leave 1000 - 900 = 100 coins and three of item 1, the
        // count the loot check expects.
        for (int i = 0; i < 3; i++) game.Do("click " + Row + "0/BtnBuy");
        game.Do("click " + Mall + "BtnClose");
        Open(game, "LoginSelectDialog(Clone)/BtnWheel", Wheel + "BtnGo");
        // 100 coins is below the spin price, so Go opens the top-up; OK brings the coins to 5100.
        Open(game, Wheel + "BtnGo", Notice + "LabelNotice");
        Assert.Equal("5000 coins. Buy it for 10?", game.Label(Notice + "LabelNotice"));
        Assert.Equal("100", game.Label(Wheel + "LabelMoney"));
        game.Do("click " + Notice + "BtnOK");
        Assert.Equal("5100", game.Label(Wheel + "LabelMoney"));

        // A spin costs 200 (5100 - 200 = 4900), taken when Go is pressed.
        game.Do("click " + Wheel + "BtnGo");
        Assert.Equal("4900", game.Label(Wheel + "LabelMoney"));
        game.Do("frames 90");
        // After 90 frames the wheel has stopped. Slots are 36 degrees apart, with slot 1 at 342,
        // so z = 306 gives round(36 / 36) + 1 = 2.
        float z = game.Find(Wheel + "Container").transform.localEulerAngles.z;
        int slot = (int)Math.Round((342 - z) / 36) + 1;
        dynamic loot = null;
        // Scans loot ID 5 for the row whose slot matches; if several match, the last one wins.
        foreach (dynamic row in game.Get("LootData").GetDataByID(5)) if (row.LootSlot == slot) loot = row;
        // LootType 1, 2 or 3 picks which of the three entries grows by LootValueMax, so the spin
        // must grant the maximum value.
        int[] before = { 4900, loot.LootItemID == 1 ? 3 : 0, 10 }; // by loot type: coins, item, gems
        int[] after = { Role(game).GetMoney(), Role(game).GetItemCount(loot.LootItemID), Role(game).GetSmoney() };
        before[loot.LootType - 1] += loot.LootValueMax;
        Assert.Equal(before, after);
        Assert.Equal(after[0].ToString(), game.Label(Wheel + "LabelMoney"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void AchievementProgressFromARunShowsAndAReachedGiftIsClaimedOnce()
    {
        GameSession game = Login();
        const string item = "AchievementDialog(Clone)/SpriteInfo/ScrollView/Grid/AchievementItem1/LabelInfo";
        // Achievement item 1 needs 200; a fresh player has 0.
        Open(game, "LoginSelectDialog(Clone)/BtnAchievement", item);
        Assert.Equal("0/200", game.Label(item));
        game.Do("click AchievementDialog(Clone)/BtnClose");
        game.Get("AchievementManager").NotifyAchievementChange(5, 250); // a 250 m run, as PlayLogic.DoResult reports it
        Open(game, "LoginSelectDialog(Clone)/BtnAchievement", item);
        // 250 passes 200, so the item reads Completed.
        Assert.Equal("Completed", game.Label(item));
        // The gift dialog shows a score of 20. Gift 0's finish marker is shown and gift 1's is
        // not.
        Open(game, "AchievementDialog(Clone)/BtnGet", Gift + "PanelItem0/SpriteFinishNotice");
        Assert.Equal("20", game.Label(Gift + "SpriteScore/LabelScore"));
        Assert.False(game.IsActive(Gift + "PanelItem1/SpriteFinishNotice"));
        // Clicking the unreached gift 1 grants nothing. The first click on gift 0 only shows its
        // reward line; the second claims it: 1000 + 500 = 1500.
        game.Do("click " + Gift + "PanelItem1");
        game.Do("click " + Gift + "PanelItem0");
        Assert.Contains("Reward: coins 500", Info(game));
        game.Do("click " + Gift + "PanelItem0");
        Assert.Equal(1500, Role(game).GetMoney());
        Assert.Equal(0, Role(game).GetItemCount(1)); // the 30-point gift is not reached

        // After the restart, clicking gift 0 again leaves the coins at 1500, so the claim is kept.
        game = game.Restart();
        Open(game, "LoginSelectDialog(Clone)/BtnAchievement", item);
        Open(game, "AchievementDialog(Clone)/BtnGet", Gift + "PanelItem0");
        game.Do("click " + Gift + "PanelItem0");
        Assert.Equal(1500, Role(game).GetMoney());
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void APetWonForOwningAPetCountsAsASecondPetOwned()
    {
        GameSession game = Login();
        dynamic own = game.Get("AchievementData").GetTemplate(9); // "Own a pet", made to win the kitten
        // Reward type 2 with ID 2 makes this achievement grant a pet, which shows up as pet
        // instance 1.
        own.RewardType = 2;
        own.RewardID = 2;
        Open(game, "LoginSelectDialog(Clone)/BtnPet", "SystemNoticeDialog2(Clone)/BtnClose");
        Open(game, "SystemNoticeDialog2(Clone)/BtnClose", Pet + "SpriteInfo/BtnGet");
        // Buying the first egg meets the achievement, which grants pet instance 1, and the
        // owned-pet value (achievement 3) reaches 2.
        game.Do("click " + Pet + "SpriteInfo/BtnGet");
        Assert.True(Role(game).GetPetInst(1).GetStatus);
        Assert.Equal(2, game.Get("AchievementManager").GetAchievementValue(3));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void SoundSwitchesToggleAreSavedAndAppliedAfterRestartAndAboutShowsTheDisclaimer()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnSetting", Set + "BtnBG");
        // Both switches start off. One click each turns them on, and on means muted.
        game.Do("click " + Set + "BtnBG");
        game.Do("click " + Set + "BtnGame");
        Assert.Contains("BtnGame [switch_on]", game.UI());
        Assert.Contains("BtnBG [switch_on]", game.UI());
        Assert.True(game.Get("AudioManager").GetBGMMute());
        Open(game, Set + "BtnAbout", "SystemGameInfoDialog(Clone)/LabelDisclaimer");
        Assert.Equal("For entertainment only. All characters are fictional.", game.Label("SystemGameInfoDialog(Clone)/LabelDisclaimer"));

        game = game.Restart();
        // Both mutes are read right after the restart, before the settings dialog opens, so they
        // are applied at start-up.
        Assert.True(game.Get("AudioManager").GetBGMMute());
        Assert.True(game.Get("AudioManager").GetEffectMute());
        Open(game, "LoginSelectDialog(Clone)/BtnSetting", Set + "BtnBG");
        Assert.Contains("BtnBG [switch_on]", game.UI());
        // Turning the music switch off again unmutes the music.
        game.Do("click " + Set + "BtnBG");
        Assert.Contains("BtnBG [switch_off]", game.UI());
        Assert.False(game.Get("AudioManager").GetBGMMute());
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void EffectMuteWorksWithOnlyTheThreeRequiredAudioSources()
    {
        GameSession game = Login();
        // The three AudioSource components are added before AudioManager. One frame then lets the
        // manager run its start-up before the effect mute is set.
        dynamic go = Activator.CreateInstance(game.Type("UnityEngine.GameObject"), "Audio");
        for (int i = 0; i < 3; i++) go.AddComponent(game.Type("UnityEngine.AudioSource"));
        dynamic audio = go.AddComponent(game.Type("AudioManager"));
        game.Do("frames 1");
        audio.SetEffectMute(true);
        Assert.True(audio.GetEffectMute());
    }

    /// <summary>Clicks the gift code dialog's Get with this code; the notice that answers, closed with OK.</summary>
    static string Redeem(GameSession game, string code)
    {
        // A null code skips typing, so Get is clicked with the input left untouched.
        if (code != null) game.Do("type CDKeyDialog(Clone)/Input " + code);
        // Each answer comes as a notice. Closing it with OK lets the next call open one again.
        Open(game, "CDKeyDialog(Clone)/BtnGet", Notice + "LabelNotice");
        string notice = game.Label(Notice + "LabelNotice");
        game.Do("click " + Notice + "BtnOK");
        return notice;
    }

    [Fact]
    public void GiftCodeGrantsItsGiftOnceAndRefusesAUsedMalformedOrEmptyCode()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnActivity", "ActivityDialog(Clone)/BtnCDKey");
        Open(game, "ActivityDialog(Clone)/BtnCDKey", "CDKeyDialog(Clone)/BtnGet");
        // An untouched input and a malformed code are refused with the same text.
        Assert.Equal("This code is not valid. Please check it and try again.", Redeem(game, null));
        Assert.Equal("This code is not valid. Please check it and try again.", Redeem(game, "TYDU58K5"));
        // The valid code grants 1000 coins and 10 gems: 2000 coins and 30 gems.
        Assert.Equal("Code redeemed. Your reward has been added.", Redeem(game, "TYDU58K4"));
        Assert.Equal(2000, Role(game).GetMoney());
        Assert.Equal(30, Role(game).GetSmoney());
        Assert.Equal("This code has already been used.", Redeem(game, "TYDU58K4"));

        // The used mark survives a restart, and the code grants nothing more.
        game = game.Restart();
        Open(game, "LoginSelectDialog(Clone)/BtnActivity", "ActivityDialog(Clone)/BtnCDKey");
        Open(game, "ActivityDialog(Clone)/BtnCDKey", "CDKeyDialog(Clone)/BtnGet");
        Assert.Equal("This code has already been used.", Redeem(game, "TYDU58K4"));
        Assert.Equal(2000, Role(game).GetMoney());
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void NoticeCloseAndOkCallBackWhatAskedAndInfoLinesFadeAway()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnMall", Row + "2/BtnBuy");
        Open(game, Row + "2/BtnBuy", Notice + "BtnClose");
        // Close on the top-up declines it: coins and gems stay at 1000 and 20.
        game.Do("click " + Notice + "BtnClose");
        Assert.False(game.IsActive(Notice + "BtnClose"));
        Assert.Equal(1000, Role(game).GetMoney());
        Assert.Equal(20, Role(game).GetSmoney());

        // OK on the pet button's second notice goes to the store, which refuses. The pet dialog
        // does not open and pet 1 is not owned.
        Open(game, "LoginSelectDialog(Clone)/BtnPet", "SystemNoticeDialog2(Clone)/BtnOK");
        Open(game, "SystemNoticeDialog2(Clone)/BtnOK", Notice + "LabelNotice");
        Assert.True(game.ShowsStoreRefusal());
        Assert.False(game.IsActive(Pet + "BtnClose"));
        Assert.False(Role(game).GetPetInst(1).GetStatus);

        // Two buys in the still-open mall; the later buy's line lands in Info1, the earlier one in
        // Info0.
        game.Do("click " + Row + "0/BtnBuy");
        game.Do("click " + Row + "1/BtnBuy");
        Assert.Equal("Got ShieldX1", game.Label("SystemInfoDialog(Clone)/Info1"));
        Assert.Equal("Got MagnetX1", game.Label("SystemInfoDialog(Clone)/Info0"));
        // Within 130 frames both lines have faded, leaving no Got text.
        game.Do("frames 130");
        Assert.DoesNotContain("Got", Info(game));
        Assert.Equal(0, game.ErrorCount);
    }

    /// <summary>A new player takes the free egg on the pet screen and starts hatching it.</summary>
    static GameSession Hatching()
    {
        GameSession game = Login();
        Open(game, "LoginSelectDialog(Clone)/BtnPet", "SystemNoticeDialog2(Clone)/BtnClose");
        Open(game, "SystemNoticeDialog2(Clone)/BtnClose", Pet + "SpriteInfo/BtnGet");
        game.Do("click " + Pet + "SpriteInfo/BtnGet");
        game.Do("click " + Pet + "SpriteInfo/BtnHatch");
        return game;
    }

    [Fact]
    public void AHatchThatRanOutWhileTheDialogWasClosedEndsWhenThePetIsShownAgain()
    {
        GameSession game = Hatching();
        // The hatch time passes while the pet dialog is closed.
        game.Do("click " + Pet + "BtnClose");
        Role(game).GetPetInst(0).HatchTicks -= 61 * TimeSpan.TicksPerSecond; // the minute goes by
        // Reopening the dialog after the time is up shows a hatched pet: Call is shown, level 1,
        // feed progress 0/3.
        Open(game, "LoginSelectDialog(Clone)/BtnPet", Pet + "SpriteInfo/BtnCall");
        Assert.Equal("Lv.1", game.Label(Pet + "SpriteInfo/SpritePetInfo/LabelLevel"));
        Assert.Equal("0/3", game.Label(Pet + "LabelHatchTime"));
        Assert.Equal(1, Role(game).GetPetInst(0).PetLevel);
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void FastHatchOnAHatchThatRanOutBeforeTheCountdownCaughtUpChargesNothing()
    {
        GameSession game = Hatching();
        // The countdown is long past but not refreshed yet, and fast hatch takes no gems: still
        // 20.
        Role(game).GetPetInst(0).HatchTicks -= 3600 * TimeSpan.TicksPerSecond; // an hour away from the game
        game.Do("click " + Pet + "SpriteInfo/BtnHatchFast");
        Assert.Equal(20, Role(game).GetSmoney());
        Assert.Equal("Lv.1", game.Label(Pet + "SpriteInfo/SpritePetInfo/LabelLevel"));
        Assert.Equal(0, game.ErrorCount);
    }
}
