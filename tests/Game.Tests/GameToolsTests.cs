/*
 * Checks the static GameTools helpers. These cover time and period texts, Chinese numerals, bitmap
 * text, character width and vector closeness. They also cover ray queries against box colliders on
 * named layers, UI hit tests through a UICamera, SetParent, and Destroy with its material and
 * atlas release. The last test covers pause and resume through the time scale. Colliders come from
 * Box, and later queries find them through their layers.
 */
using Engine;
using UnityEngine;
using Xunit;

public class GameToolsTests : SceneTest
{
    /// <summary>
    /// The scene queries return this value when a ray hits nothing: every component is
    /// float.MaxValue.
    /// </summary>
    static readonly Vector3 None = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

    static GameObject Box(string layer, Vector3 pos, Vector3 size)
    {
        // The GameObject is named after the layer and put on it, so layer-filtered casts see this
        // collider.
        BoxCollider box = Make<BoxCollider>(layer);
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        box.transform.position = pos;
        box.size = size;
        return box.gameObject;
    }

    [Fact]
    public void TimeAndPeriodTexts()
    {
        Assert.Equal("00:05", GameTools.parseTimeSeconds(5));
        // Under an hour the result is mm:ss, unless the second argument forces an hours field.
        Assert.Equal("00:00:05", GameTools.parseTimeSeconds(5, true));
        Assert.Equal("02:05", GameTools.parseTimeSeconds(125));
        Assert.Equal("00:02:05", GameTools.parseTimeSeconds(125, true));
        // 3725 seconds is 1 h 2 min 5 s, so hours appear on their own.
        Assert.Equal("01:02:05", GameTools.parseTimeSeconds(3725));
        Assert.Equal("2天01:02:05", GameTools.parseTimeSeconds(2 * 86400 + 3725));
        // With the third argument, any time of a day or more becomes "大于N天" instead of the full
        // clock.
        Assert.Equal("大于2天", GameTools.parseTimeSeconds(2 * 86400 + 3725, false, true));
        // The text form leaves out leading zero units, so 125 gives "2分5秒".
        Assert.Equal("5秒", GameTools.parseTimeSecondsText(5));
        Assert.Equal("2分5秒", GameTools.parseTimeSecondsText(125));
        Assert.Equal("1时2分5秒", GameTools.parseTimeSecondsText(3725));
        Assert.Equal("1天1时2分5秒", GameTools.parseTimeSecondsText(86400 + 3725));
        Assert.Equal("00时02分05秒", GameTools.parseTimeSecondsTextII(125));
        // TextII pads each unit to two digits, and once there are days it drops the seconds.
        Assert.Equal("1天01时02分", GameTools.parseTimeSecondsTextII(86400 + 3725));
        Assert.Equal("刚才", GameTools.parsePeriodSeconds(59));
        // Periods round down: 150 seconds is 2.5 minutes, shown as 2.
        Assert.Equal("2分钟前", GameTools.parsePeriodSeconds(150));
        Assert.Equal("3小时前", GameTools.parsePeriodSeconds(3 * 3600));
        Assert.Equal("29天前", GameTools.parsePeriodSeconds(29 * 86400));
        Assert.Equal("1个月前", GameTools.parsePeriodSeconds(30 * 86400));
        // A year is 365 days here, 31536000 seconds.
        Assert.Equal("2年前", GameTools.parsePeriodSeconds(2 * 31536000u));
    }

    [Fact]
    public void NumbersBitmapTextCharSizeAndLikeness()
    {
        Assert.Equal("五", GameTools.GetNumberInChiness(5));
        Assert.Equal("十", GameTools.GetNumberInChiness(10));
        // From 10 to 19 the leading 一 is dropped ("十五"), but a 十 after higher units keeps it
        // ("一万零一十"). A gap of zeros becomes a single 零.
        Assert.Equal("十五", GameTools.GetNumberInChiness(15));
        Assert.Equal("二十", GameTools.GetNumberInChiness(20));
        Assert.Equal("一百零一", GameTools.GetNumberInChiness(101));
        Assert.Equal("一千零五", GameTools.GetNumberInChiness(1005));
        Assert.Equal("一万零一十", GameTools.GetNumberInChiness(10010));
        Assert.Equal("三亿零二万", GameTools.GetNumberInChiness(300020000));
        Assert.Equal("十万", GameTools.GetNumberInChiness(100000));
        Assert.Equal("十五万", GameTools.GetNumberInChiness(150000));
        // Each digit gets the colour's prefix character, "g" for green. The default prefix is the
        // NUL character, since "\01" is NUL followed by "1".
        Assert.Equal("g1g2", GameTools.TransBitMap("12", GameTools.TextColor.Green));
        Assert.Equal("\01", GameTools.TransBitMap("1"));
        Assert.Equal(0, GameTools.GetCharSize(null));
        // ASCII characters count 1 and others count 2: 1 + 1 + 2 + 2 = 6.
        Assert.Equal(6, GameTools.GetCharSize("ab中文"));
        // A difference of 0.0005 counts as close, but 0.01 does not.
        Assert.True(GameTools.Approximately(new Vector3(1, 2, 3), new Vector3(1.0005f, 2, 3)));
        Assert.False(GameTools.Approximately(new Vector3(1, 2, 3), new Vector3(1, 2, 3.01f)));
    }

    [Fact]
    public void SceneQueriesHitColliderLayers()
    {
        // A 20 by 20 floor whose top face lies at y = 0.
        Box("SceneWalkable", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
        // Casting down at (3, 4) lands on the floor top. At x = 30 it misses the floor and returns
        // an invalid vector.
        Assert.Equal(new Vector3(3, 0, 4), GameTools.GetHitPositionInScene(3, 4));
        Assert.False(GameTools.CheckValidVector3(GameTools.GetHitPositionInScene(30, 0)));
        Assert.Equal(Vector3.zero, GameTools.GetHitSomeThingInScene(new Vector3(0, 5, 0), new Vector3(0, -5, 0)));
        // The segment stops at y = 1, above the floor, so it hits nothing and returns None.
        Assert.Equal(None, GameTools.GetHitSomeThingInScene(new Vector3(0, 5, 0), new Vector3(0, 1, 0)));

        Vector3 a = new Vector3(-5, 1, 0), b = new Vector3(5, 1, 0);
        // A wall on SceneLayer is skipped by IsHitSomeThingInScene. Once moved to Default, it
        // blocks the segment from a to b.
        GameObject wall = Box("SceneLayer", new Vector3(0, 1, 0), Vector3.one);
        Assert.False(GameTools.IsHitSomeThingInScene(a, b));
        wall.layer = LayerMask.NameToLayer("Default");
        Assert.True(GameTools.IsHitSomeThingInScene(a, b));
        // The segment ends at x = -1, before the wall's face at x = -0.5.
        Assert.False(GameTools.IsHitSomeThingInScene(a, new Vector3(-1, 1, 0)));

        // With the default angle, forward turns to -x, so distance 2 lands at (-2, 0, 0) on the
        // floor. With angle 0, it stays on forward.
        Assert.True(GameTools.Approximately(new Vector3(-2, 0, 0), GameTools.GetAngleWalkablePoint(new Vector3(0, 3, 0), Vector3.forward, 2)));
        Assert.True(GameTools.Approximately(new Vector3(0, 0, 2), GameTools.GetAngleWalkablePoint(Vector3.zero, Vector3.forward, 2, 0)));
        Assert.True(GameTools.Approximately(new Vector3(4, 0, 0), GameTools.GetLineWalkablePoint(new Vector3(0, 2, 0), Vector3.right, 3, 1, 1)));
        // When the last argument is 0, the start position comes back unchanged.
        Assert.Equal(Vector3.up, GameTools.GetLineWalkablePoint(Vector3.up, Vector3.right, 3, 1, 0));
        // Forward turned 90 degrees about y is +x, so 3 units from (1, 0, 1) gives (4, 0, 1).
        Assert.True(GameTools.Approximately(new Vector3(4, 0, 1), GameTools.GetDestinationByTarget(new Vector3(1, 0, 1), Vector3.forward, 90, 3)));

        Camera cam = Make<Camera>("UICamera");
        cam.transform.position = new Vector3(0, 0, -10);
        cam.gameObject.AddComponent<UICamera>();
        Box("NGUI", Vector3.zero, new Vector3(100, 100, 1));
        // The screen centre hits the 100 by 100 NGUI box in front of the UI camera, while a point
        // far to the side misses.
        Assert.True(GameTools.IsOnUI(new Vector3(640, 360, 0)));
        Assert.False(GameTools.IsOnUI(new Vector3(1000, 360, 0)));
        GameTools.isPressUI = true;
        // While isPressUI is set, every point counts as on the UI.
        Assert.True(GameTools.IsOnUI(new Vector3(1000, 360, 0)));
        GameTools.isPressUI = false;
    }

    [Fact]
    public void SetParentKeepsTheLocalPose()
    {
        Transform parent = new GameObject("parent").transform;
        parent.position = new Vector3(10, 0, 0);
        parent.localScale = new Vector3(2, 2, 2);
        parent.rotation = Quaternion.Euler(0, 90, 0);
        Transform child = new GameObject("child").transform;
        child.localPosition = new Vector3(1, 2, 3);
        child.localRotation = Quaternion.Euler(0, 30, 0);
        // SetParent keeps the child's local position and rotation and resets its local scale to
        // one. The world pose therefore follows the parent's scale and turn.
        GameTools.SetParent(parent, child.gameObject);
        Assert.Same(parent, child.parent);
        Assert.Equal(new Vector3(1, 2, 3), child.localPosition);
        Assert.Equal(Vector3.one, child.localScale);
        Assert.True(GameTools.Approximately(new Vector3(0, 30, 0), child.localEulerAngles));
        Assert.True(GameTools.Approximately(parent.TransformPoint(new Vector3(1, 2, 3)), child.position));
    }

    [Fact]
    public void DestroyReleasesMaterialsAndFreeAtlases()
    {
        MeshRenderer r = Make<MeshRenderer>("actor");
        Material shared = new Material((Shader)null);
        r.sharedMaterials = new[] { shared };
        // Reading materials gives the renderer its own instance, separate from the shared one.
        Material own = r.materials[0];
        UIAtlas dep = Make<UIAtlas>("dep"), free = Make<UIAtlas>("free");
        UISprite s1 = Make<UISprite>("s1"), s2 = Make<UISprite>("s2");
        s1.atlas = dep;
        s2.atlas = free;
        s1.transform.parent = s2.transform.parent = r.transform;
        // The predicate marks "dep" as depended on, so only the atlas under "free" may be
        // released.
        GameTools.isDependAtlasFunc = n => n == "dep";
        try
        {
            GameTools.Destroy(r.gameObject);
        }
        finally
        {
            GameTools.isDependAtlasFunc = null;
        }
        // Destruction is deferred, so the objects live until the next frame step.
        Assert.True(own != null && free != null);
        Host.Step();
        Assert.True(r == null && own == null && free == null);
        Assert.True(dep != null && shared != null);

        MeshRenderer other = Make<MeshRenderer>("other");
        other.sharedMaterials = new[] { shared };
        GameObject handled = null;
        // A ReleaseMaterialsCall replaces the built-in release and is handed the GameObject. The
        // shared material and dep survive here too.
        GameTools.ReleaseMaterialsCall = go => handled = go;
        try
        {
            GameTools.Destroy(other.gameObject);
        }
        finally
        {
            GameTools.ReleaseMaterialsCall = null;
        }
        Assert.Same(other.gameObject, handled);
        Host.Step();
        Assert.True(dep != null && shared != null);
    }

    [Fact]
    public void PauseAndResumeSetTimeScale()
    {
        GameTools.PauseGame();
        Host.Step();
        // PauseGame sets the time scale to 0, so the next frame has no delta. ResumeGame restores
        // it, so a 0.5 step shows in full.
        Assert.Equal(0f, Time.deltaTime);
        GameTools.ResumeGame();
        Host.Step(0.5f);
        Assert.Equal(0.5f, Time.deltaTime);
    }
}
