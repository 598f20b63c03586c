using Xunit;

public class BuildTests
{
    [Fact]
    public void GameBuilds()
    {
        Assert.Equal(14, (int)School.TEACHER);
    }
}
