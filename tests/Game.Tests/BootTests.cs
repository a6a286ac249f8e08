/*
 * Starts a session, drives it to the login step, and checks that the item table is loaded, the
 * starting money is 1000 and no errors were logged.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsTheTablesAndEntersTheLoginScreen()
    {
        GameSession game = new GameSession().ToLogin();
        Assert.Equal("GAMESTEP_LOGIN", game.Get("GameStepManager").GetCurrentStep().ToString());
        Assert.NotEmpty(game.Get("ItemData").GetData());
        Assert.Equal(1000, game.Get("RoleDataManager").GetMoney());
        Assert.Equal(0, game.ErrorCount);
    }
}
