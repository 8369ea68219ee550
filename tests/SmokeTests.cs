using Xunit;

public class SmokeTests : GameTest {
    [Fact]
    public void MainMenuOpensTheShopAndEscapeClosesIt() {
        Load(1);
        Click("btShop");
        Assert.Contains("[btRestore]", Screen());
        Key(UnityEngine.KeyCode.Escape);
        Assert.DoesNotContain("[btRestore]", Screen());
    }
}
