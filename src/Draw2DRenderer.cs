/*
 * Draws a polyline as a row of square dots on this object's mesh. GenerateDashPoints resamples the
 * points array into evenly spaced dot centres. Render then turns each centre into a quad of four
 * vertices and two triangles, replacing the previous mesh contents. Render runs in Start and again
 * on every SetPoints call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 绘制2D图形的虚线渲染器,点间距默认为8
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Draw2DRenderer : MonoBehaviour {

    /// <summary>
    /// 绘制的点集合
    /// </summary>
    public Vector2[] points;

    /// <summary>
    /// 点之间的间隔
    /// </summary>
    public float pointGap = 8f;

    /// <summary>
    /// 描述点的半宽度,每个点绘制为以该值为半边长的方块
    /// </summary>
    public int pointWidth = 2;

    private MeshFilter meshFilter;

    /// <summary>
    /// 生成的虚线上的点
    /// </summary>
    private List<Vector2> drawPoints;
 
	// Use this for initialization
	void Start () {
        meshFilter = GetComponent<MeshFilter>();
        Render();
    }

    /// <summary>
    /// 设置点集合
    /// </summary>
    /// <param name="pts"></param>
    public void SetPoints(Vector2[] pts ) {
        points = pts;
        Render();
    }

    /// <summary>
    /// 开始渲染
    /// </summary>
    private void Render() {
        // With no points, the mesh is left cleared, so nothing is drawn. SetPoints may come before
        // Start, so the filter is fetched here when Start has not yet run.
        if (meshFilter == null) meshFilter = GetComponent<MeshFilter>();
        // Reading meshFilter.mesh gives this renderer its own mesh instance, so Clear and the
        // assignments below do not alter a shared mesh asset.
        Mesh mesh = meshFilter.mesh;
        mesh.Clear();
        if ( points == null || points.Length == 0 ) {
            return;
        }
        this.drawPoints = this.GenerateDashPoints(); 
        //每个点使用2个三角形、4个顶点,一个三角形用三个顶点索引描述,那么一个点需要6个索引
        int pointCount = this.drawPoints.Count;
        // For example, 3 dots give 6 triangles, 12 vertices and 18 triangle indices.
        int triangleCount = pointCount * 2;
        int vertexCount = triangleCount * 2;
        Vector3[] vertices = new Vector3[ vertexCount ];
        Vector2[] uvs = new Vector2[ vertexCount ];
        int[] trianglePoints = new int[ triangleCount * 3 ];
        Vector2 tmp;
        int index = 0;
        for ( int i = 0; i < vertexCount; i += 4 ) {
            tmp = this.drawPoints[index];
            // Corners run top-left, top-right, bottom-right, bottom-left at pointWidth from the
            // centre. A dot's side is therefore 2 * pointWidth in local units.
            vertices[ i ] = new Vector3( tmp.x - this.pointWidth, tmp.y+this.pointWidth,0);
            vertices[ i + 1 ] = new Vector3( tmp.x + this.pointWidth, tmp.y+this.pointWidth,0);
            vertices[ i + 2 ] = new Vector3( tmp.x + this.pointWidth, tmp.y-this.pointWidth, 0);
            vertices[ i + 3 ] = new Vector3( tmp.x - this.pointWidth, tmp.y-this.pointWidth, 0);
            uvs[ i ] = new Vector2( 0, 0);
            uvs[ i + 1 ] = new Vector2( 1, 0);
            uvs[ i + 2 ] = new Vector2( 1, 1);
            uvs[ i + 3 ] = new Vector2( 0, 1);
            index ++;
        }
        int vertexIndex = 0;
        for ( int i = 0; i < trianglePoints.Length; i += 6 ) {
            // Triangles (0,1,2) and (2,3,0) cover the quad. Their corners run clockwise when seen
            // with y up, which is Unity's front face.
            trianglePoints[ i ] = vertexIndex;
            trianglePoints[ i + 1 ] = vertexIndex +1;
            trianglePoints[ i + 2 ] = vertexIndex + 2;
            trianglePoints[ i + 3 ] = vertexIndex + 2;
            trianglePoints[ i + 4 ] = vertexIndex + 3;
            trianglePoints[ i + 5 ] = vertexIndex;
            vertexIndex += 4;
        }
        mesh.vertices = vertices;
        mesh.triangles = trianglePoints;
        mesh.uv = uvs;
    }
    /// <summary>
    /// 生成虚线的点集合
    /// </summary>
    /// <returns></returns>
    private List<Vector2> GenerateDashPoints() {
        List<Vector2> result = new List<Vector2>();
        Vector2 start, end;
        int len = points.Length - 1;
        // The first point is added once, and each segment then adds only its interior points and
        // its end. Shared corners are therefore never duplicated, and a single input point yields
        // a single dot.
        start = points[ 0 ];
        result.Add( start);
        float dis = 0;
        float gapCount = 0;
        for ( int i = 0; i < len; i ++ ) {
            end = points[ i + 1 ];
            dis = ( end - start ).magnitude;
            // Each segment is split into floor(length / pointGap) + 1 equal parts, so the spacing
            // never exceeds pointGap. For example, length 20 with gap 8 gives 3 parts, adding
            // points at 1/3 and 2/3 before the end point.
            gapCount = Mathf.Floor( dis / this.pointGap )+1;
            if ( gapCount > 0 ) {
                for ( int j = 1; j < gapCount; j ++ ) {
                    result.Add( Vector2.Lerp( start, end, j / gapCount ) );
                }
            }
            result.Add( end );
            start = end;
        }
        return result;
    }

}
