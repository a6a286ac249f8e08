/*
 * Drives a game session through the login screen with scripted clicks, key presses and frame
 * steps, then checks dialog visibility, label text and save data read through game.Get. Boot and
 * BootPastGift hand one session object from step to step. Restart, or a new GameSession on the
 * same DataDir, reuses the save, so later assertions see what earlier clicks stored. Value and
 * Strings read component properties and string-table entries through reflection and dynamic calls.
 * Every test ends by requiring that the session logged no errors.
 */
using System;
using Xunit;

/// <summary>
/// The login screen, played from a fresh save: the loading dialog, the daily gift, VIP, the novice
/// pack, the activity screen, the other screens' buttons, the debug log and quitting.
/// "Today" is the machine's clock (RoleDataManager.InitData): a restart on the same day is a new
/// session on the same save; another day is made by saving yesterday as the last login.
/// </summary>
public class LoginTests
{
    /// <summary>
    /// Prefixes for the cloned dialogs' object paths; a child name is appended, so Login + "BtnVIP"
    /// names the VIP button under the login dialog.
    /// </summary>
    const string Login = "LoginSelectDialog(Clone)/";
    const string Gift = "LoginGiftDialog(Clone)/";
    const string Notice = "SystemNoticeDialog(Clone)/";

    /// <summary>
    /// A null argument starts a fresh session with its own new save; passing a session carries that
    /// same session and save on to the login screen.
    /// </summary>
    static GameSession Boot(GameSession game = null)
    {
        return (game ?? new GameSession()).ToLogin();
    }

    /// <summary>Boots to the login screen and takes the daily gift when it is offered.</summary>
    static GameSession BootPastGift(GameSession game = null)
    {
        // The gift is offered at most once a day, so the visibility check keeps a same-day restart
        // from clicking a button that is not there.
        game = Boot(game);
        if (game.IsActive(Gift + "BtnGet")) game.Do("click " + Gift + "BtnGet");
        return game;
    }

    static dynamic Value(GameSession game, string path, string component, string member)
    {
        // Looks the component up by the game's own type name, then reads a public property by
        // reflection; the result is dynamic, so callers cast it, as in (float) for a slider value.
        dynamic c = game.Find(path).GetComponent(game.Type(component));
        return c.GetType().GetProperty(member).GetValue(c);
    }

    static string[] Strings(GameSession game, int first, int end)
    {
        // The end index is exclusive: first 3 and end 6 give the three entries 3, 4 and 5, and
        // equal indices give an empty array.
        string[] texts = new string[end - first];
        for (int i = first; i < end; i++) texts[i - first] = game.Get("GlobalStringData").GetValue(i);
        return texts;
    }

    [Fact]
    public void BootShowsTheLoadingDialogWithATipThenTheLoginScreen()
    {
        GameSession game = new GameSession();
        // FramesUntil steps frames until the condition holds and returns false if it never holds
        // within its frame limit.
        Assert.True(game.FramesUntil(() => game.IsActive("LoadingDialog(Clone)")));
        dynamic values = game.Get("GlobalValueData");
        string tip = game.Label("LoadingDialog(Clone)/LabelTips");
        // The shown tip must be one of the table entries from mincounttips up to, but not
        // including, maxcounttips.
        Assert.Contains(tip, Strings(game, values.mincounttips, values.maxcounttips));
        game.Do("frames 5");  // into the login step, whose step change clears dialogs
        Assert.True(game.IsActive("LoadingDialog(Clone)"));
        game.Do("key Escape");  // ignored while loading

        // Carries the same session on to the login screen, so the Escape pressed while loading is
        // still in its history.
        Boot(game);
        Assert.False(game.IsActive("LoadingDialog(Clone)"));
        // No notice label appears within 30 frames, so the Escape pressed during loading left no
        // exit prompt behind.
        Assert.False(game.FramesUntil(() => game.IsActive(Notice + "LabelNotice"), 30));
        Assert.Equal(1f, (float)Value(game, "LoadingDialog(Clone)/ProgressLoading", "UISlider", "value"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void DailyGiftIsGrantedOnceAndNotOfferedAgainThatDay()
    {
        GameSession game = Boot();
        // On a fresh save the first slot is today's, so the first day's gift is the one in Gift0.
        Assert.Equal("Magnet", game.Label(Gift + "PanelGift/Gift0/LabelName"));
        Assert.True(game.IsActive(Gift + "PanelGift/Gift0/SpriteToday"));
        Assert.False(game.IsActive(Gift + "PanelGift/Gift1/SpriteToday"));

        game.Do("click " + Gift + "BtnGet");
        Assert.False(game.IsActive(Gift + "BtnGet"));
        // Claiming adds one of item 1 to the save and hides the button, so a second claim cannot
        // be made on the same screen.
        Assert.Equal(1, game.Get("RoleDataManager").GetItemCount(1));

        // A restart within the same day (the clock has not passed midnight): the gift stays taken.
        game = game.Restart();
        // The restarted session gets 30 frames to reach the login screen before the button is
        // checked.
        game.Do("frames 30");
        Assert.False(game.IsActive(Gift + "BtnGet"));
        Assert.Equal(1, game.Get("RoleDataManager").GetItemCount(1));
        Assert.Equal(0, game.ErrorCount);
    }

    /// <summary>The store here answers unpaid: no payments on this device, or no network.</summary>
    static void AssertStoreFailureNotice(GameSession game)
    {
        // Only the refusal itself is checked, within 10 frames; whether the cause is payments or
        // the network does not matter.
        Assert.True(game.FramesUntil(() => game.ShowsStoreRefusal(), 10));
    }

    [Fact]
    public void VIPGoesToTheStoreWhichAnswersUnpaid()
    {
        GameSession game = BootPastGift();
        game.Do("click " + Login + "BtnVIP");
        Assert.Equal("30", game.Label("VIPDialog(Clone)/BtnBuy/LabelPrice"));
        // The VIP gift button stays hidden until VIP is owned.
        Assert.False(game.IsActive("VIPDialog(Clone)/BtnGet"));

        game.Do("click VIPDialog(Clone)/BtnBuy");
        AssertStoreFailureNotice(game);
        // A refused purchase leaves the save without VIP.
        Assert.False(game.Get("RoleDataManager").IsVIP());
        game.Do("click " + Notice + "BtnOK");
        game.Do("click VIPDialog(Clone)/BtnClose");
        Assert.False(game.IsActive("VIPDialog(Clone)"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void NovicePackGoesToTheStoreWhichAnswersUnpaid()
    {
        GameSession game = BootPastGift();
        game.Do("click " + Login + "BtnNovice");
        // The novice button first shows a confirmation notice whose text is the pack name from the
        // string table.
        Assert.Equal(game.Get("GlobalStringData").NoviceName, game.Label("SystemNoticeDialog2(Clone)/LabelNotice"));

        game.Do("click SystemNoticeDialog2(Clone)/BtnOK");
        AssertStoreFailureNotice(game);
        Assert.False(game.Get("RoleDataManager").HasNoviceGift());
        // The gem balance stays at the fresh save's 20 and the novice button stays, so the offer
        // can be tried again.
        Assert.Equal(20, game.Get("RoleDataManager").GetSmoney());
        Assert.True(game.IsActive(Login + "BtnNovice"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void ActivityOpensTheGiftCodeEntry()
    {
        GameSession game = BootPastGift();
        game.Do("click " + Login + "BtnActivity");
        game.Do("click ActivityDialog(Clone)/BtnCDKey");
        // The gift-code screen may take a few frames to show its input, so it is polled rather
        // than checked at once.
        Assert.True(game.FramesUntil(() => game.IsActive("CDKeyDialog(Clone)/Input"), 10));
        game.Do("click CDKeyDialog(Clone)/BtnClose");
        game.Do("click ActivityDialog(Clone)/BtnClose");
        Assert.False(game.IsActive("ActivityDialog(Clone)"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void EachOtherButtonOpensItsScreen()
    {
        GameSession game = BootPastGift();
        // The pet button first offers all pets; declining it opens the pet screen.
        game.Do("click " + Login + "BtnPet");
        Assert.True(game.FramesUntil(() => game.IsActive("SystemNoticeDialog2(Clone)/BtnClose"), 10));
        game.Do("click SystemNoticeDialog2(Clone)/BtnClose");
        // Each pair is a login button and the dialog it opens; the null button stands for the pet
        // screen, which declining the pet offer has already opened.
        foreach (string[] pair in new[] { new[] { null, "PetDialog" }, new[] { "BtnMall", "MallDialog" },
            new[] { "BtnWheel", "BenefitWheelDialog" }, new[] { "BtnAchievement", "AchievementDialog" }, new[] { "BtnSetting", "SystemSetDialog" } })
        {
            string close = pair[1] + "(Clone)/BtnClose";
            if (pair[0] != null) game.Do("click " + Login + pair[0]);
            // The dialog name is the assertion message, so a failure names the screen that did not
            // open.
            Assert.True(game.FramesUntil(() => game.IsActive(close), 10), pair[1]);
            game.Do("click " + close);
            Assert.False(game.IsActive(close), pair[1]);
        }
        game.Do("click " + Login + "BtnMoreGame");  // the store's own page: nothing off the phone

        game.Do("click " + Login + "BtnStart");
        Assert.True(game.FramesUntil(() => game.IsActive("PlayerSelectDialog(Clone)")));
        // Start moves the game step manager to role select as well as showing the select dialog.
        Assert.Equal("GAMESTEP_ROLESELECT", game.Get("GameStepManager").GetCurrentStep().ToString());
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void DebugDialogShowsTheLogOnceADeveloperOpensIt()
    {
        GameSession game = BootPastGift();
        // The debug dialog is opened through the manager directly, and the logged line must then
        // show up in it.
        game.Get("DebugManager").ShowDebugDialog();
        game.Get("DebugManager").Log("line two");
        game.Do("frames 1");
        Assert.True(game.IsActive("DebugDialog(Clone)/TextLog"));
        // The dialog's own first line comes before the logged line; lines are read from the
        // UITextList's lines property, in order.
        Assert.Equal(new[] { "初次显示log", "line two" }, Value(game, "DebugDialog(Clone)/TextLog", "UITextList", "lines"));
        game.Do("key Menu");
        Assert.False(game.IsActive("DebugDialog(Clone)"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void EscapeOnTheLoginScreenAsksAndOKQuitsWithTheGameSaved()
    {
        GameSession game = BootPastGift();
        game.Do("key Escape");
        Assert.Equal(game.Get("GlobalStringData").confirmexit, game.Label(Notice + "LabelNotice"));
        game.Do("click " + Notice + "BtnOK2");
        // OK2 only asks the engine loop to quit, so the test reads its static QuitRequested flag
        // instead of waiting for an exit.
        Assert.True((bool)game.Type("UnityEngine.EngineLoop").GetProperty("QuitRequested").GetValue(null));
        Assert.Equal(0, game.ErrorCount);

        // A new session on the same DataDir reads the save written before the quit, so the item
        // from the daily gift is still there.
        game = Boot(new GameSession(game.DataDir));
        Assert.Equal(1, game.Get("RoleDataManager").GetItemCount(1));
    }

    [Fact]
    public void PaidVIPGivesOneDailyGiftAndAPaidNovicePackLeavesTheScreen()
    {
        // The store takes payments for this test (the game still asks for a network interface first).
        GameSession game = new GameSession();
        // The static payment switch is set before boot, so the store already takes payments when
        // the login screen loads.
        game.Type("EasyStoreKit").GetMethod("SetPaymentsForTest").Invoke(null, new object[] { true });
        BootPastGift(game);
        // Money is read after the daily gift, so only the VIP gift can raise it further.
        int money = game.Get("RoleDataManager").GetMoney();

        game.Do("click " + Login + "BtnVIP");
        game.Do("click VIPDialog(Clone)/BtnBuy");
        // With no network interface the store refuses before any payment, and the VIP checks below
        // cannot be made.
        if (game.NoNetwork)
        {
            // A machine without a network interface: the store refuses before any payment.
            Assert.False(game.Get("RoleDataManager").IsVIP());
            return;
        }
        Assert.True(game.Get("RoleDataManager").IsVIP());
        Assert.False(game.IsActive("VIPDialog(Clone)/BtnBuy"));
        // A fresh VIP owner has exactly one gift to take today.
        Assert.Equal("1", game.Label("VIPDialog(Clone)/BtnGet/LabelGiftCount"));
        game.Do("click VIPDialog(Clone)/BtnGet");
        Assert.False(game.IsActive("VIPDialog(Clone)/BtnGet"));
        Assert.True(game.Get("RoleDataManager").GetMoney() > money);
        game.Do("click VIPDialog(Clone)/BtnClose");

        game.Do("click " + Login + "BtnNovice");
        game.Do("click SystemNoticeDialog2(Clone)/BtnOK");
        // A paid novice pack removes its button from the login screen, unlike the refused purchase
        // in the unpaid test.
        Assert.False(game.IsActive(Login + "BtnNovice"));
        Assert.Equal(0, game.ErrorCount);

        // Owned offers stay owned: VIP shows its gift state, taken for today; no novice button.
        game = BootPastGift(game.Restart());
        Assert.False(game.IsActive(Login + "BtnNovice"));
        game.Do("click " + Login + "BtnVIP");
        Assert.False(game.IsActive("VIPDialog(Clone)/BtnBuy"));
        Assert.False(game.IsActive("VIPDialog(Clone)/BtnGet"));
    }

    [Fact]
    public void NextDayTheGiftComesBackAndPastTheLastPackTheLastRepeats()
    {
        GameSession game = BootPastGift();
        // A gift count of 7 with yesterday saved as the last login makes the restart a new day on
        // which the count has passed every slot; the test expects Gift4, the last slot, to be
        // today's and to pay 5000 money.
        game.Get("RoleDataManager").UpdateTodayGiftCount(7);
        // SaveData is a static generic method, closed over long because the stored value is a tick
        // count, here for midnight yesterday.
        game.Type("RoleDataManager").GetMethod("SaveData").MakeGenericMethod(typeof(long))
            .Invoke(null, new object[] { "VIPLASTTIME", DateTime.Now.Date.AddDays(-1).Ticks });
        int money = game.Get("RoleDataManager").GetMoney();

        game = game.Restart();
        Assert.True(game.IsActive(Gift + "PanelGift/Gift4/SpriteToday"));
        Assert.False(game.IsActive(Gift + "PanelGift/Gift0/SpriteToday"));
        game.Do("click " + Gift + "BtnGet");
        // Exactly 5000 is added, so no other gift or bonus is paid in the same step.
        Assert.Equal(money + 5000, game.Get("RoleDataManager").GetMoney());
        Assert.Equal(0, game.ErrorCount);
    }
}
