/*
 * Checks that GameVersion parses four-part dotted strings and compares them number by number. It
 * also covers equality, copying, the all-zero check and adding to the last part.
 */
using Engine;
using Xunit;

public class GameVersionTests
{
    static GameVersion V(string s)
    {
        return GameVersion.Create(s);
    }

    [Fact]
    public void ParsesAndComparesPartByPart()
    {
        GameVersion a = V("1.2.3.4");
        Assert.Equal("1.2.3.4", a.ToString());
        Assert.True(V("1.2.3.5") > a);
        Assert.True(V("1.2.4.0") > a && V("1.3.0.0") > a && V("2.0.0.0") > a);
        // Parts compare as numbers, not text, so 10 beats 9.
        Assert.True(V("1.10.0.0") > V("1.9.9.9"));
        Assert.False(a > V("1.2.3.4"));
        Assert.False(a < V("1.2.3.4"));
        Assert.True(a < V("1.2.3.5"));
        Assert.False(V("1.2.3.5") < a);
    }

    [Fact]
    public void EqualCopyAndZero()
    {
        GameVersion a = V("1.2.3.4");
        Assert.True(a.Equals(V("1.2.3.4")));
        Assert.False(a.Equals(V("1.2.3.0")));
        // Equals is false for anything that is not a GameVersion, even a matching string.
        Assert.False(a.Equals("1.2.3.4"));
        GameVersion b = new GameVersion();
        Assert.True(b.IsZero());
        b.Copy(a);
        Assert.Equal(a, b);
        Assert.False(b.IsZero());
        // A string with fewer than four parts, or null, parses to all zeros.
        Assert.True(V("1.2").IsZero());
        Assert.True(V(null).IsZero());
    }

    [Fact]
    public void AddStepsTheLastPart()
    {
        Assert.Equal("1.2.3.5", (V("1.2.3.4") + 1).ToString());
        // Adding works on the last part only and never carries: 9 + 1 becomes 10.
        Assert.Equal("1.2.3.10", (V("1.2.3.9") + 1).ToString());
        Assert.Equal("1.10.0.1", (V("1.10.0.0") + 1).ToString());
        Assert.Equal("0.1.2.4", (V("0.1.2.3") + 1).ToString());
        Assert.Equal("0.0.0.15", (V("0.0.0.5") + 10).ToString());
    }
}
