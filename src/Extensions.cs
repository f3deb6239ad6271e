/*
 * Extension methods on Transform read or replace a single world-position axis and keep the other
 * two unchanged. One more, on Animation, sets the playback speed of the state for the component's
 * default clip.
 */
using UnityEngine;

/// <summary>
/// 扩展类
/// </summary>
public static  class Extensions {

    public static void SetPositionX( this Transform t, float newX ) {
        // Transform.position returns a copy of the struct, so changing one axis means assigning a
        // whole new vector.
        t.position = new Vector3( newX, t.position.y, t.position.z );
    }

    public static void SetPositionY( this Transform t, float newY ) {
        t.position = new Vector3( t.position.x, newY, t.position.z );
    }

    public static void SetPositionZ( this Transform t, float newZ ) {
        t.position = new Vector3( t.position.x, t.position.y, newZ );
    }

    public static float GetPositionX( this Transform t ) {
        return t.position.x;
    }

    public static float GetPositionY( this Transform t ) {
        return t.position.y;
    }

    public static float GetPositionZ( this Transform t ) {
        return t.position.z;
    }

    public static void SetSpeed( this Animation anim, float newSpeed ) {
        anim[ anim.clip.name ].speed = newSpeed;
    }


}
