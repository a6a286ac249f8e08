using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class LoadingTests
{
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
        Action<float> report = p => progress = p;
        Delegate callback = Delegate.CreateDelegate(game.Type("VFS.AssetBundleLoadProgress"), report.Target, report.Method);
        object[] args = { new List<string> { "media/UI/NoSuchDialog.dat", "media/UI/QuestDialog.dat" }, callback };
        game.Type("VFS.AssetLoadManager").GetMethod("LoadAssets").Invoke(game.Get("VFS.AssetLoadManager"), args);
        Assert.True(game.FramesUntil(() => progress >= 1f, 60));
        dynamic bundles = game.Get("VFS.AssetBundleManager");
        Assert.Null(bundles.GetAssetBundle("media/UI/NoSuchDialog.dat"));
        Assert.NotNull(bundles.GetAssetBundle("media/UI/QuestDialog.dat"));
        Assert.Equal(0, game.ErrorCount);
    }
}
