using UnityEngine;

/// <summary>
/// Iz Light Control
/// 控制闪电时序
/// </summary>
public class IzLightingCtrlParams : MonoBehaviour
{
    /// <summary>
    /// The AnimationCurve fields are only data on this component; each is paired with a scale field
    /// for the value it drives.
    /// </summary>
    public AnimationCurve _InstensityAC;
    /// <summary>
    /// 当前Intensity要乘这个数值
    /// </summary>
    public float _InstensityScale;
    /// <summary>
    /// 为场景中距离摄像机由近到远的，包括地面场景各个层次都添加的一个偏移值，如果做这个属性启用，以地面3有这个属性为基准，当前对象的属性应该＝此属性值＋地面的属性值
    /// </summary>
    public float _InstensityScaleOffset = 0.0f;
    public AnimationCurve _RangeAC;
    /// <summary>
    /// 当前Range要乘这个数值
    /// </summary>
    public float _RangeScale;
    public AnimationCurve _SceneLightHeightAC;
    /// <summary>
    /// 由于Light相对于Color是由倒的,所以缩放是需要是负的
    /// </summary>
    public float _SceneLightHeightScale;

    /// <summary>
    /// 从光变化到正常时间
    /// </summary>
    public float _MotionTime = 0.0f;
    /// <summary>
    /// 从光变化到正常时间，比如地面3 * 光变化时间＋这个值
    /// </summary>
    public float _MotionTimeOffset = 0.0f;
    /// <summary>
    /// 光的变化间隔时间
    /// </summary>
    public float _LightingIntervalTime = 0.0f;
    public float _LightingIntervalTimeOffset = 0.0f;

    public string _LightingSound;
    public float _LightingSoundDelay;
}
