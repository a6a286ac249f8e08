/*
 * Plays the role select screen from a fresh or a returning save. ToSelect reaches the screen
 * through the login screen, and Returning builds a save whose guide run has begun, so the dialog's
 * own buttons respond. Tests click the arrows, level up, star up, start, back and unlock all, then
 * check labels, the game step and RoleDataManager. Persistence is checked by quitting and opening
 * a new session on the same DataDir, or by Restart. Every test requires ErrorCount to be zero.
 */
using Xunit;

/// <summary>
/// Character select and star-up, played from the login screen. A new player has 1000 coins and 20 gems;
/// roles: Kid (job 1, unlocked, star 1), Skater (job 2, unlock 3000 coins or 15 gems to star 2, then 2000
/// coins), Star (job 3, VIP only), then jobs 4 to 8 (Surfer ... Dancer). The right arrow steps the index
/// down: Kid, Dancer, Pirate ...
/// </summary>
public class SelectTests
{
    const string Dlg = "PlayerSelectDialog(Clone)/";
    const string Star = "StarUpDialog(Clone)/";
    const string Notice = "SystemNoticeDialog(Clone)/";
    /// <summary>
    /// On a first visit this guide button takes the place of the dialog's own Start.
    /// </summary>
    const string Guide = "TutorialDialog(Clone)/BtnStart(Clone)";

    static void ToSelect(GameSession game)
    {
        game.ToLogin().Do("frames 10");
        // If the login gift is showing, it is claimed first so Start can be clicked.
        if (game.IsActive("LoginGiftDialog(Clone)/BtnGet")) game.Do("click LoginGiftDialog(Clone)/BtnGet");
        game.Do("click LoginSelectDialog(Clone)/BtnStart");
        // Uses FramesUntil's default frame limit.
        Assert.True(game.FramesUntil(() => game.IsActive(Dlg + "SpriteRoleInfo/LabelName")));
    }

    /// <summary>A player past the first visit (whose guide shows only Start): the guide run was begun, the game closed and opened again.</summary>
    internal static GameSession Returning()
    {
        GameSession first = new GameSession();
        ToSelect(first);
        Assert.True(first.FramesUntil(() => first.IsActive(Guide)));
        first.Do("click " + Guide);
        // Waits for bit 2 of the tutorial flag, so the second session on the same DataDir opens
        // without the tutorial dialog.
        Assert.True(first.FramesUntil(() => (first.Get("RoleDataManager").GetTutorialFlag() & 2) != 0));
        first.Do("quit");
        GameSession game = new GameSession(first.DataDir);
        ToSelect(game);
        game.Do("frames 10");
        Assert.False(game.IsActive("TutorialDialog(Clone)"));
        return game;
    }

    /// <summary>
    /// Returns the current step as text, for example GAMESTEP_PLAY, so tests compare it with a
    /// string.
    /// </summary>
    static string Step(GameSession game) { return game.Get("GameStepManager").GetCurrentStep().ToString(); }

    [Fact]
    public void LoginStartShowsTheCurrentRoleWithTheGuideOnStart()
    {
        GameSession game = new GameSession();
        ToSelect(game);
        Assert.Equal("Kid", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        Assert.Equal("1", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        Assert.Equal("No special power yet.", game.Label(Dlg + "SpriteRoleInfo/LabelPower"));
        Assert.False(game.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        // Kid's next star costs 500.
        Assert.Equal("500", game.Label(Dlg + "BtnLevelUp/LabelCost"));
        Assert.Equal("1000", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal("20", game.Label(Dlg + "SpriteSmoneyInfo/LabelSmoney"));
        Assert.True(game.FramesUntil(() => game.IsActive(Guide)));
        // While the guide is up, the dialog's own Start stays inactive.
        Assert.False(game.IsActive(Dlg + "BtnStart"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void StartWithAnUnlockedRoleBeginsTheRun()
    {
        GameSession game = new GameSession();
        ToSelect(game);
        Assert.True(game.FramesUntil(() => game.IsActive(Guide)));
        game.Do("click " + Guide);
        // The step changes to play at once; the play dialog's stop button appears some frames
        // later.
        Assert.Equal("GAMESTEP_PLAY", Step(game));
        Assert.True(game.FramesUntil(() => game.IsActive("PlayMainDialog(Clone)/PanelLife/BtnStop")));
        Assert.False(game.IsActive(Dlg + "BtnStart"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ArrowsChangeRoleNoFasterThanTheInterval()
    {
        GameSession game = Returning();
        // Right from Kid, the first index, wraps around to Dancer, the last.
        game.Do("click " + Dlg + "BtnRight");
        Assert.Equal("Dancer", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        game.Do("frames 30");
        // A click 30 frames after an accepted click is ignored. One 45 frames later goes through,
        // and ToStar shows 45 frames after an accepted click are enough, so the interval is more
        // than 30 and at most 45 frames.
        game.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Dancer", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        game.Do("frames 45");
        game.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Kid", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        ToStar(game);
        // The VIP role shows both the lock and the VIP marks.
        Assert.True(game.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        Assert.True(game.IsActive(Dlg + "SpriteRoleInfo/SpriteVIP"));
        Assert.Equal(0, game.ErrorCount);
    }

    /// <summary>From Kid, two steps left, an interval apart, to the VIP role.</summary>
    static void ToStar(GameSession game)
    {
        game.Do("frames 45");
        game.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Skater", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        game.Do("frames 45");
        game.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Star", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
    }

    [Fact]
    public void ALockedRoleIsUnlockedWithGemsAndStaysUnlockedAfterARestart()
    {
        GameSession game = Returning();
        // Skater is one step left. With only 1000 coins against 3000, the unlock takes the gems
        // instead: 20 - 15 = 5, star 2.
        game.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Skater", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        Assert.Equal("3000", game.Label(Dlg + "BtnLevelUp/LabelCost"));
        Assert.Equal("15", game.Label(Dlg + "BtnLevelUp/LabelCost2"));
        game.Do("click " + Dlg + "BtnLevelUp");
        Assert.False(game.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        Assert.Equal("2", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        Assert.Equal("1000", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal("5", game.Label(Dlg + "SpriteSmoneyInfo/LabelSmoney"));
        // The new session reads the same DataDir, so the unlock and the gem count must come back
        // from it.
        game.Do("quit");

        GameSession again = new GameSession(game.DataDir);
        ToSelect(again);
        again.Do("click " + Dlg + "BtnLeft");
        Assert.Equal("Skater", again.Label(Dlg + "SpriteRoleInfo/LabelName"));
        Assert.False(again.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        Assert.Equal("5", again.Label(Dlg + "SpriteSmoneyInfo/LabelSmoney"));
        Assert.Equal(0, game.ErrorCount + again.ErrorCount);
    }

    [Fact]
    public void AStarUpTakesItsCostAndRaisesTheStar()
    {
        GameSession game = Returning();
        // Level up on an unlocked role opens the star-up dialog: star 1 to 2 for 500 coins, or
        // full stars for 15 gems.
        game.Do("click " + Dlg + "BtnLevelUp");
        Assert.Equal("1", game.Label(Star + "SpriteStar/LabelStarNow"));
        Assert.Equal("2", game.Label(Star + "SpriteStar/LabelStarNext"));
        Assert.Equal("500", game.Label(Star + "BtnStarUp/LabelCost"));
        Assert.Equal("15", game.Label(Star + "BtnStarMax/LabelCost"));
        // 1000 - 500 = 500 coins. The effect shows, and the select dialog's star updates too.
        game.Do("click " + Star + "BtnStarUp");
        Assert.Equal("2", game.Label(Star + "SpriteStar/LabelStarNow"));
        Assert.True(game.IsActive(Star + "SpriteFX"));
        Assert.Equal("2", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        Assert.Equal("500", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        game.Do("click " + Star + "BtnClose");
        Assert.False(game.IsActive("StarUpDialog(Clone)"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void TooLittleMoneyForAStarShowsTheTopUpNoticeAndPlusOpensTheMall()
    {
        GameSession game = Returning();
        game.Do("click " + Dlg + "BtnLeft");
        // The first level up unlocks Skater with gems. The second opens star-up, where the next
        // star costs 2000 coins.
        game.Do("click " + Dlg + "BtnLevelUp");
        game.Do("click " + Dlg + "BtnLevelUp");
        Assert.Equal("2000", game.Label(Star + "BtnStarUp/LabelCost"));
        // 1000 coins falls short, so the top-up notice shows and the star and coins stay as they
        // were.
        game.Do("click " + Star + "BtnStarUp");
        Assert.Equal("5000 coins. Buy it for 10?", game.Label(Notice + "LabelNotice"));
        Assert.Equal("2", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        Assert.Equal("1000", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        game.Do("click " + Notice + "BtnClose");
        game.Do("click " + Star + "BtnClose");
        // The plus by the coins opens the mall on the tab whose first item is Coin Bag.
        game.Do("click " + Dlg + "SpriteMoneyInfo/BtnAddMoney");
        Assert.True(game.IsActive("MallDialog(Clone)"));
        Assert.Equal("Coin Bag", game.Label("MallDialog(Clone)/PanelCommon/ScrollView/Grid/MallItem0/LabelName"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void StartWithALockedRoleAsksToBuyIt()
    {
        GameSession game = Returning();
        ToStar(game);
        // Start on the locked VIP role stays on role select and asks to unlock it.
        game.Do("click " + Dlg + "BtnStart");
        Assert.Equal("This role is locked. Unlock it now?", game.Label(Notice + "LabelNotice"));
        Assert.Equal("GAMESTEP_ROLESELECT", Step(game));
        // The VIP role is bought with VIP: the offer opens, and the store answers unpaid.
        game.Do("click " + Notice + "BtnOK");
        Assert.True(game.IsActive("SystemNoticeDialog2(Clone)"));
        game.Do("click SystemNoticeDialog2(Clone)/BtnOK");
        Assert.True(game.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        Assert.Equal("GAMESTEP_ROLESELECT", Step(game));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void BackReturnsToTheLoginScreenAndStartComesBack()
    {
        GameSession game = Returning();
        game.Do("click " + Dlg + "BtnBack");
        // ToLogin waits until the login screen is back before the step is read.
        game.ToLogin();
        Assert.Equal("GAMESTEP_LOGIN", Step(game));
        Assert.False(game.IsActive("PlayerSelectDialog(Clone)"));
        ToSelect(game);
        Assert.Equal("Kid", game.Label(Dlg + "SpriteRoleInfo/LabelName"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void UnlockAllIsUnpaidAndGrantsNothing()
    {
        GameSession game = Returning();
        game.Do("click " + Dlg + "BtnUnlockAll");
        Assert.True(game.ShowsStoreRefusal());
        Assert.True(game.IsActive(Dlg + "BtnUnlockAll"));
        Assert.False(game.Get("RoleDataManager").IsUnlockAllRole());
        Assert.Equal("1000", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void PaidUnlockAllAndAllPetsUnlockEveryRoleButVIPAndEveryPetAndKeepThem()
    {
        GameSession game = Returning();
        // Turns on test payments through a static method on the store type, invoked with no
        // instance.
        game.Type("EasyStoreKit").GetMethod("SetPaymentsForTest").Invoke(null, new object[] { true });
        dynamic role = game.Get("RoleDataManager");
        game.Do("click " + Dlg + "BtnUnlockAll");
        if (game.NoNetwork)
        {
            // A machine without a network interface: the store refuses before any payment.
            Assert.True(game.ShowsStoreRefusal());
            return;
        }
        // Payment completes within 30 frames, all 8 jobs are listed and the button hides. Role
        // index 2, the VIP role, stays locked.
        Assert.True(game.FramesUntil(() => role.IsUnlockAllRole(), 30));
        Assert.Equal(8, game.Get("RoleData").JobList.Count);
        Assert.False(game.IsActive(Dlg + "BtnUnlockAll"));
        Assert.True(role.GetRoleInstBuyIndex(2).IsLock());

        game.Do("click " + Dlg + "BtnBack");
        game.ToLogin();
        // Next is the all-pets offer, the third item on the third mall tab.
        game.Do("click LoginSelectDialog(Clone)/BtnMall");
        Assert.True(game.FramesUntil(() => game.IsActive("MallDialog(Clone)/TabGroup/TabItem2")));
        game.Do("click MallDialog(Clone)/TabGroup/TabItem2");
        string row = "MallDialog(Clone)/PanelCommon/ScrollView/Grid/MallItem2/";
        Assert.Equal("All Pets", game.Label(row + "LabelName"));
        game.Do("click " + row + "BtnBuy");
        Assert.True(game.FramesUntil(() => role.IsUnlockAllPet(), 30));
        Assert.Equal(8, game.Get("PetData").PetIDList.Count);
        Assert.Equal(0, game.ErrorCount);

        // A restart keeps both unlocks and the VIP lock.
        role = game.Restart().Get("RoleDataManager");
        Assert.True(role.IsUnlockAllRole());
        Assert.True(role.IsUnlockAllPet());
        Assert.True(role.GetRoleInstBuyIndex(2).IsLock());
    }

    [Fact]
    public void FullStarsAskFirstThenTooFewGemsLeaveTheUnlockUnpaid()
    {
        GameSession game = Returning();
        game.Do("click " + Dlg + "BtnLevelUp");
        // Full stars asks to confirm first; the star stays at 1 until OK.
        game.Do("click " + Star + "BtnStarMax");
        Assert.Equal("Raise this role to full stars?", game.Label(Notice + "LabelNotice"));
        Assert.Equal("1", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        // OK spends 15 gems (20 - 15 = 5) and sets star 3. At full stars the star-up button hides.
        game.Do("click " + Notice + "BtnOK");
        Assert.Equal("3", game.Label(Dlg + "SpriteRoleInfo/LabelStar"));
        Assert.Equal("5", game.Label(Dlg + "SpriteSmoneyInfo/LabelSmoney"));
        Assert.False(game.IsActive(Star + "BtnStarUp"));
        game.Do("click " + Star + "BtnClose");
        // Neither 3000 coins nor 15 gems are there: the coin shortfall is silent, the gem one asks for a top-up.
        game.Do("click " + Dlg + "BtnLeft");
        // The top-up offers 60 gems for 30. The lock, the 1000 coins and the 5 gems all stay as
        // they were.
        game.Do("click " + Dlg + "BtnLevelUp");
        Assert.Equal("60 gems. Buy it for 30?", game.Label(Notice + "LabelNotice"));
        Assert.True(game.IsActive(Dlg + "SpriteRoleInfo/SpriteLock"));
        Assert.Equal("1000", game.Label(Dlg + "SpriteMoneyInfo/LabelMoney"));
        Assert.Equal("5", game.Label(Dlg + "SpriteSmoneyInfo/LabelSmoney"));
        Assert.Equal(0, game.ErrorCount);
    }
}
