using Engine;
using Xunit;

public class GameVersionTests
{
    [Fact]
    public void ParsesAndComparesPartByPart()
    {
        GameVersion a = GameVersion.Create("1.2.3.4");
        Assert.Equal("1.2.3.4", a.ToString());
        Assert.True(GameVersion.Create("1.2.3.5") > a);
        Assert.True(GameVersion.Create("1.10.0.0") > GameVersion.Create("1.9.9.9"));
        Assert.True(GameVersion.Create("1.2").IsZero());
    }
}
