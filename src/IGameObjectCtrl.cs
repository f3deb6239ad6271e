using UnityEngine;

/// <summary>
/// 一个游戏对象控制接口，实现后可以协同游戏对象的生命周期。
/// </summary>
public interface IGameObjectCtrl
{
    /// <summary>
    /// 初始化
    /// </summary>
    void OnInit();
    /// <summary>
    /// 激活或者失活
    /// </summary>
    void OnActivate(bool active);
    /// <summary>
    /// 检查是否激活
    /// </summary>
    bool IsActivate();
    /// <summary>
    /// 销毁
    /// </summary>
    void Destory();
}
