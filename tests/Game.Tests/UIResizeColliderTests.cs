/*
 * Tests that a box collider is resized to match its widget only on frames whose frameCount is a
 * multiple of four. The instance with no widget must run without writing to Host.Log.
 */
using UnityEngine;
using Xunit;

public class UIResizeColliderTests : SceneTest
{
    [Fact]
    public void ColliderFollowsWidgetEveryFourthFrame()
    {
        Make<UIResizeCollider>("no widget");
        UIResizeCollider r = Make<UIResizeCollider>();
        r.widget = r.gameObject.AddComponent<UISprite>();
        r.m_collider = r.gameObject.AddComponent<BoxCollider>();
        Vector3 before = r.m_collider.size;
        // Aligns to a multiple-of-four frame, so the next three steps fall between updates and the
        // fourth applies the 101 by 51 size.
        Host.RunUntil(() => Time.frameCount % 4 == 0);
        Host.Step();
        Assert.Equal(before, r.m_collider.size);
        r.widget.width = 101;
        r.widget.height = 51;
        Host.Steps(2);
        Assert.Equal(before, r.m_collider.size);
        Host.Step();
        Assert.Equal(new Vector3(101, 51, 0), r.m_collider.size);
        Assert.Equal(new Vector3(50, -25, 0), r.m_collider.center);
        Assert.Empty(Host.Log);
    }
}
