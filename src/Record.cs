/*
 * Declares effect play modes and callback interfaces for animation end and for effect hit, end and
 * disable events.
 */
using UnityEngine;

public enum EFFECT_PLAY_MODE { DEFAULT, CLAMP, LOOP };	// 特效的播放模式:默认(顺播一次后消亡),帧停止(播放到最后一帧后停止在那一帧),循环

public interface IAniEventCallback
{
    void OnAniEnd(string strArg, bool bCallSkillOnEnd = true);
}

public interface InterfaceCommonEffect
{
    void OnHit(string strAniName);
    void OnEnd(string strAniName);
    void OnDisable();
}
