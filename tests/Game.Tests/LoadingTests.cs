/*
 * Drives the game's asset loader through reflection, because its types are reached only by name
 * through GameSession. Each test first waits for the login dialog to become active, so loading at
 * startup is over. The tests then check the values loaded into the tables, that a bundle name with
 * no file does not stop its batch, and that a batch started after Clear still reaches progress 1
 * with its own bundle loaded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class LoadingTests
{
    /// <summary>Calls the loader's LoadAssets (a batch of these names) or LoadCurQueue (what Enque collected) with this callback.</summary>
    static void Load(GameSession game, string method, Action<float> report, params string[] names)
    {
        // The callback must be a delegate of the loader's own AssetBundleLoadProgress type, so one
        // is built from the lambda's target and method, since a plain Action<float> cannot be
        // passed in its place.
        Delegate callback = Delegate.CreateDelegate(game.Type("VFS.AssetBundleLoadProgress"), report.Target, report.Method);
        // LoadAssets takes the list of names and then the callback, while LoadCurQueue takes only
        // the callback; names are ignored for LoadCurQueue.
        object[] args = method == "LoadAssets" ? new object[] { new List<string>(names), callback } : new object[] { callback };
        game.Type("VFS.AssetLoadManager").GetMethod(method).Invoke(game.Get("VFS.AssetLoadManager"), args);
    }

    [Fact]
    public void LoadAllFillsTheTablesAsTheFilesHoldThem()
    {
        GameSession game = new GameSession();
        Assert.True(game.FramesUntil(() => game.IsActive("LoginSelectDialog(Clone)")));
        dynamic role = game.Get("RoleData").GetRoleTemp(1, 2);
        Assert.Equal("Kid", (string)role.Name);
        Assert.Equal(3, (int)role.HP);
        Assert.Equal("media/Entity/Hero/Hero_01.dat", (string)role.ResourceName);
        dynamic item = game.Get("ItemData").GetTemplate(2);
        Assert.Equal(400, (int)item.Price);
        Assert.Equal("Shield", (string)item.Name);
        Assert.Equal(1000, (int)game.Get("GlobalValueData").InitMoney);
    }

    [Fact]
    public void MissingBundleLeavesTheLoaderGoingOn()
    {
        GameSession game = new GameSession();
        Assert.True(game.FramesUntil(() => game.IsActive("LoginSelectDialog(Clone)")));
        float progress = 0;
        Load(game, "LoadAssets", p => progress = p, "media/UI/NoSuchDialog.dat", "media/UI/QuestDialog.dat");
        // Progress must reach 1 even though the first name has no bundle; the test then checks
        // that only the second bundle is present and that no error was logged.
        Assert.True(game.FramesUntil(() => progress >= 1f, 60));
        dynamic bundles = game.Get("VFS.AssetBundleManager");
        Assert.Null(bundles.GetAssetBundle("media/UI/NoSuchDialog.dat"));
        Assert.NotNull(bundles.GetAssetBundle("media/UI/QuestDialog.dat"));
        Assert.Equal(0, game.ErrorCount);
    }

    [Fact]
    public void EachBatchIsCalledBackOnceItsOwnAssetsAreIn()
    {
        GameSession game = new GameSession();
        Assert.True(game.FramesUntil(() => game.IsActive("LoginSelectDialog(Clone)")));
        dynamic bundles = game.Get("VFS.AssetBundleManager");
        // Waits until the bundle manager is idle, so the queue is empty before LoadCurQueue is
        // called.
        Assert.True(game.FramesUntil(() => !(bool)bundles.IsLoading(), 600));
        float queued = 0;
        Load(game, "LoadCurQueue", p => queued = p);
        // The check runs right after the call, with no frame in between, so an empty queue must
        // report 1 at once.
        Assert.Equal(1f, queued);

        bool ended = false, loaded = false;
        Load(game, "LoadAssets", p => { }, "media/UI/QuestDialog.dat");
        Assert.True((bool)bundles.IsLoading());
        // Clear is called while the QuestDialog batch is still loading; the next batch must still
        // end, and its CDKeyDialog bundle must already be present when its callback reports 1.
        game.Get("VFS.AssetLoadManager").Clear();
        Load(game, "LoadAssets", p => { if (p >= 1f) { ended = true; loaded = bundles.GetAssetBundle("media/UI/CDKeyDialog.dat") != null; } }, "media/UI/CDKeyDialog.dat");
        Assert.True(game.FramesUntil(() => ended, 60));
        Assert.True(loaded);
    }
}
