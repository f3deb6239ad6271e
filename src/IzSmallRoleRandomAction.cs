using UnityEngine;

/// <summary>
/// 控制小地图里行为对象在地图中随机寻找一个点，或者随机产生朝向，然后保持一定时间，然后重复
/// 
/// </summary>
public class IzSmallRoleRandomAction : MonoBehaviour
{
    /// <summary>
    /// These fields are only configuration here; stop time is _WalkEndStopTime plus a random amount
    /// up to _WalkEndStopTimeOffset, e.g. 3 to 4.5 seconds.
    /// </summary>
    public float _MoveSpeed = 2.5f;
    public float _MoveAniPlaySpeed = 1.0f;
    /// <summary>
    /// 与限定矩型的距离
    /// </summary>
    public float _WalkRadius = 4.0f;

    //行走终点，逗留时间
    public float _WalkEndStopTime = 3.0f;
    //行走终点，逗留时间偏移，计算方式 rand(0, _WalkEndStopTimeOffset) + _WalkEndStopTime
    public float _WalkEndStopTimeOffset = 1.5f;

}
