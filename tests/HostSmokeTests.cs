using Xunit;

public class HostSmokeTests
{
    [Fact]
    public void GameSceneStarts()
    {
        TestScene.Game(0);
        Assert.Equal(8, Scenes.playerController.players.Count);
    }
}
