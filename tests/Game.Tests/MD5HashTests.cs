/*
 * Checks that MD5Hash gives the same lowercase hex digest for a string, its UTF-8 bytes and a
 * stream, and that Verify compares digests without regard to case.
 */
using System.IO;
using System.Text;
using Engine;
using Xunit;

public class MD5HashTests
{
    /// <summary>
    /// The MD5 digest of "abc" in lowercase hex.
    /// </summary>
    const string Abc = "900150983cd24fb0d6963f7d28e17f72";

    [Fact]
    public void HashesStringBytesAndStream()
    {
        Assert.Equal(Abc, MD5Hash.Get("abc"));
        Assert.Equal(Abc, MD5Hash.Get(Encoding.UTF8.GetBytes("abc")));
        MemoryStream s = new MemoryStream(Encoding.UTF8.GetBytes("xxabc"));
        // Hashing a stream starts at its current position, so the two skipped bytes leave exactly
        // "abc".
        s.Position = 2;
        Assert.Equal(Abc, MD5Hash.Get(s));
    }

    [Fact]
    public void VerifyIgnoresCaseAndRejectsOtherHashes()
    {
        Assert.True(MD5Hash.Verify("abc", Abc.ToUpperInvariant()));
        Assert.False(MD5Hash.Verify("abd", Abc));
        Assert.True(MD5Hash.Verify(Encoding.UTF8.GetBytes("abc"), Abc));
        Assert.True(MD5Hash.Verify(new MemoryStream(Encoding.UTF8.GetBytes("abc")), Abc));
    }
}
