/*
 * Passes each animation end event's string argument on to _Ower, with true as the second argument.
 */
using UnityEngine;
//钩在Buffer上用于接受Aniamtion事件的, 转交给_Ower

public class ForBufferAniCallback : MonoBehaviour {
    public IAniEventCallback _Ower;


    void OnEnd(string strArg)
    {
        if (_Ower != null)
        {
            _Ower.OnAniEnd(strArg, true);
        }
        
    }
}
