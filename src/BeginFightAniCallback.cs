/*
 * Receives the end events of the fight intro and outro animations: the intro's end flags
 * HasBeginFightEnd and asks UIMainLoading to change map, and the outro's end clears the flag,
 * hides this object and closes the loading screen.
 */
using UnityEngine;

public class BeginFightAniCallback : MonoBehaviour {

    //begin fight 动作播放完 出现10、5、4、3、2、1
    private bool hasBeginFightEnd = false;

    void OnBeginFightEnd()
    {
        hasBeginFightEnd = true;
        UIMainLoading.Instance.RequestChangeMap();
    }

    //endfight动作播放完 结束接触副本
    void OnEndFightEnd()
    {
        hasBeginFightEnd = false;

        NGUITools.SetActiveSelf(gameObject, false);

        UIMainLoading.Instance.RealCloseLoading();
    }

    public bool HasBeginFightEnd 
    {
        get { return hasBeginFightEnd; }
    }
}
