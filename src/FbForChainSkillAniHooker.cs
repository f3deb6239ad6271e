using UnityEngine;

public interface IChainSkillAnimCallBack
{
    //特效动作结束时触发
    void OnEffectAniEnd(string strArg, int iEffectIndex);
};
/// <summary>
/// For AnimationEvent Hook
/// </summary>
public class FbForChainSkillAniHooker : MonoBehaviour 
{
    /// <summary>
    /// This index is passed back with each end event so the owner can tell which effect finished.
    /// </summary>
    public int m_iIndex;
    public IChainSkillAnimCallBack m_kCS;
    //For Anim Event
    // kArg : AnimationEvent-stringParameter
    void OnEnd(string strArg)
    {
        if (m_kCS != null)
        {
            m_kCS.OnEffectAniEnd(strArg, m_iIndex);
        }
     
        
    }
}
