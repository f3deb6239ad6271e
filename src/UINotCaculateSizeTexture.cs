/*
 * A UITexture subclass that answers true to IsNotCaculate in every case.
 */
using UnityEngine;

/// <summary>
/// 使用此Texture的对象不参与UIPanel计算BoundWithChildren,算是个定制需求
/// </summary>
public class UINotCaculateSizeTexture : UITexture
{
    public override bool IsNotCaculate()
    {
        return true;
    }
}
