/*
 * Starts a local TCP config server and routes the game's HTTP requests through it by swapping
 * HttpClient.DefaultProxy, then boots sessions until SpecialOp allows popups. The tests check the
 * order of the offer chain on the login screen and, after an idle time, on character select. The
 * proxy setting is process-wide, so the collection turns parallel runs off, and the finally block
 * restores the old proxy and stops the server. The second test builds a chain by hand out of
 * FinalAction delegates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>Run alone: the proxy setting holds for the whole test run, and every other test runs with the config fetch failing.</summary>
[CollectionDefinition("Config server", DisableParallelization = true)]
public class ConfigServerCollection { }

/// <summary>The operator's offer switches, fetched at boot from the config server's stand-in through the proxy setting.</summary>
[Collection("Config server")]
public class OfferTests
{
    const string Offer = "SystemNoticeDialog2(Clone)/";

    /// <summary>Boots until the fetched switches apply, giving the request real time between frames.</summary>
    static GameSession Boot(string dataDir = null)
    {
        // Polls for up to 20 seconds of wall time, sleeping 5 ms after each frame so the fetch has
        // real time to finish; then an offer notice must follow.
        GameSession game = new GameSession(dataDir);
        Stopwatch clock = Stopwatch.StartNew();
        while (!game.Get("SpecialOp").CanPopup() && clock.Elapsed.TotalSeconds < 20)
        {
            game.Do("frames 1");
            Thread.Sleep(5);
        }
        Assert.True(game.FramesUntil(() => game.IsActive(Offer + "LabelNotice")));
        return game;
    }

    [Fact]
    public void OffersShowOnLoginBeforeTheGiftAndOnSelectAfterTheIdleTime()
    {
        // The returning player's save is made before the proxy is set, so building it never
        // reaches the local server.
        string returning = SelectTests.Returning().DataDir;
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for the
        // proxy address.
        TcpListener server = ConfigServer.Start(0, Path.Combine(AppContext.BaseDirectory, "runningsister.conf"));
        IWebProxy proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            GameSession game = Boot();
            dynamic strings = game.Get("GlobalStringData");
            // The chain opens with the all-roles offer; closing it brings the VIP offer, with its
            // fetch label and buy mask.
            Assert.Equal(strings.POPUP_ALL_ROLE_TITLE, game.Label(Offer + "LabelNotice"));
            game.Do("click " + Offer + "BtnClose");
            Assert.Equal(strings.POPUP_VIP_TITLE, game.Label(Offer + "LabelNotice"));
            Assert.Contains("Label [" + strings.FETCH + "]", game.UI());
            Assert.True(game.IsActive(Offer + "BuyMask"));
            game.Do("click " + Offer + "BtnClose");
            Assert.False(game.IsActive(Offer + "LabelNotice"));
            // The daily gift appears only after the last offer is closed.
            Assert.True(game.IsActive("LoginGiftDialog(Clone)/BtnGet"));

            game = Boot(returning);
            game.Do("click " + Offer + "BtnClose");
            game.Do("click " + Offer + "BtnClose");
            game.Do("click LoginSelectDialog(Clone)/BtnStart");
            Assert.True(game.FramesUntil(() => game.IsActive("PlayerSelectDialog(Clone)/BtnStart")));
            // After 150 frames on character select no offer has shown; the next 60 frames must
            // bring the all-roles offer back.
            game.Do("frames 150");
            Assert.False(game.IsActive(Offer + "LabelNotice"));
            Assert.True(game.FramesUntil(() => game.IsActive(Offer + "LabelNotice"), 60));
            Assert.Equal(strings.POPUP_ALL_ROLE_TITLE, game.Label(Offer + "LabelNotice"));
            Assert.Equal(0, game.ErrorCount);
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
            server.Stop();
        }
    }

    [Fact]
    public void AFinalActionThatOpensAnotherChainKeepsThatChainsAction()
    {
        GameSession game = new GameSession().ToLogin();
        dynamic op = game.Get("SpecialOp");
        Type final = game.Type("SpecialOp+FinalAction");
        bool ran = false;
        Action inner = () => ran = true;
        // Delegate.CreateDelegate turns each Action into the game's FinalAction type, since
        // delegate types do not convert into one another; the outer action opens chain 2 with the
        // inner action as its final action.
        Action outer = () => op.PopupSingle(2, (dynamic)Delegate.CreateDelegate(final, inner.Target, inner.Method), true);
        op.PopupSingle(0, (dynamic)Delegate.CreateDelegate(final, outer.Target, outer.Method), true); // all roles, then VIP
        Assert.True(game.FramesUntil(() => game.IsActive(Offer + "LabelNotice")));
        game.Do("click " + Offer + "BtnClose");
        Assert.Equal(game.Get("GlobalStringData").POPUP_VIP_TITLE, game.Label(Offer + "LabelNotice"));
        game.Do("click " + Offer + "BtnClose");
        // ran is set only if the chain opened by the outer action kept its own final action and
        // ran it after its last dialog closed.
        Assert.True(ran);
        Assert.Equal(0, game.ErrorCount);
    }
}
