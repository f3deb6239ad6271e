/*
 * Checks that Draw2DRenderer builds a mesh of small squares along a dashed polyline and rebuilds
 * the same mesh when its points change.
 */
using UnityEngine;
using Xunit;

public class Draw2DRendererTests : SceneTest
{
    [Fact]
    public void DrawsOneSquarePerDashPoint()
    {
        Draw2DRenderer d = Make<Draw2DRenderer>();
        // Points set before Start, as right after AddComponent.
        d.SetPoints(new[] { new Vector2(0, 0), new Vector2(24, 0), new Vector2(24, 12) });
        Host.Step();
        Mesh mesh = d.GetComponent<MeshFilter>().mesh;
        // 24 long with gap 8: four parts; 12 long: two parts; the shared corner once.
        Assert.Equal(7 * 4, mesh.vertices.Length);
        Assert.Equal(7 * 6, mesh.triangles.Length);
        Assert.Equal(new Vector3(-2, 2, 0), mesh.vertices[0]);
        Assert.Equal(new Vector3(8, -2, 0), mesh.vertices[6]);
        // Vertex 24 starts the seventh square, at the end point (24,12): its first corner is 2
        // left and 2 up.
        Assert.Equal(new Vector3(22, 14, 0), mesh.vertices[24]);
        // Each square adds two triangles over its four vertices, offset by four per square.
        Assert.Equal(new[] { 4, 5, 6, 6, 7, 4 }, mesh.triangles[6..12]);
        Assert.Equal(new Vector2(1, 1), mesh.uv[2]);

        // Later SetPoints calls rebuild the Mesh object fetched above; one point gives one square,
        // and null empties it.
        d.SetPoints(new[] { new Vector2(5, 5) });
        Assert.Equal(4, mesh.vertices.Length);
        d.SetPoints(null);
        Assert.Empty(mesh.vertices);
        Assert.Empty(mesh.triangles);
    }
}
