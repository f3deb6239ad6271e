using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 相机震动
/// </summary>
public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// 震动动作数量
    /// </summary>
    public int shakeCount = 0;

    /// <summary>
    /// 震动参数列表
    /// </summary>
    public List<CameraShakeParam> shakeAnimParams = new List<CameraShakeParam>();

    /// <summary>
    /// 开始震动的时间
    /// </summary>
    private float startTime = 0;

    private bool shaking = false;

    /// <summary>
    /// 相机最初的位置
    /// </summary>
    private Vector3 cameraStartPos;

    /// <summary>
    /// 相机
    /// </summary>
    public IShakeCamera shakeCamera;

    private Transform cameraTRS;

    /// <summary>
    /// 震动动作类型
    /// </summary>
    public enum ShakeBeginType
    {
        /// <summary>
        /// 挨打时
        /// </summary>
        ANIM_ONHIT = 0,
        /// <summary>
        /// 动作开始时
        /// </summary>
        ANIM_BEGIN,
    }

    /// <summary>
    /// 震动方向
    /// </summary>
    public enum ShakeDirection
    {
        /// <summary>
        /// 震动方向为朝向
        /// </summary>
        FACE_DIR = 0,
        /// <summary>
        /// 震动方向为向下
        /// </summary>
        DOWN_DIR ,
        /// <summary>
        /// 震动方向为相机方向
        /// </summary>
        CAMERA_DIR ,
    }

    /// <summary>
    /// 震动参数
    /// </summary>
    [System.Serializable]
    public class CameraShakeParam
    {
        /// <summary>
        /// 动作所在的索引
        /// </summary>
        public int animIndex = 0;
        /// <summary>
        /// 动作的名字
        /// </summary>
        public string animName = "";
        /// <summary>
        /// 震动的方向
        /// </summary>
        public ShakeDirection shakeDirection = ShakeDirection.FACE_DIR;
        /// <summary>
        /// 震动的曲线
        /// </summary>
        public AnimationCurve shakeCurve = new AnimationCurve();
        /// <summary>
        /// 震动的整体时间
        /// </summary>
        public float shakeTime = 0;
        /// <summary>
        /// 震动的开始方式
        /// </summary>
        public ShakeBeginType beginType = ShakeBeginType.ANIM_ONHIT;
        /// <summary>
        /// 震动的大小
        /// </summary>
        public float valueScale = 1.0f;
        /// <summary>
        /// 震动的时间系数
        /// </summary>
        public float timeScale = 1.0f;
        /// <summary>
        /// 震动是否伴随目标移动
        /// </summary>
        public bool moveByTarget = false;
    }

    /// <summary>
    /// 当前的震动类型
    /// </summary>
    private CameraShakeParam currentShake;

    /// <summary>
    /// 起始函数
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 开始震动
    /// </summary>
    /// <param name="animName">震动匹配的动作名</param>
    /// <param name="beginType">震动角色的状态</param>
    public void BeginShake(string animName, ShakeBeginType beginType)
    {
        // A running shake is never restarted or replaced, and keeps its camera; later calls are
        // ignored until it ends or StopShake runs.
        if (shaking)
        {
            return;
        }
        // The camera is fetched again on every call that may start a shake, and cameraTRS is
        // cleared first so Update moves nothing when the current camera cannot shake.
        shakeCamera = Engine.GameTools.shakeCamera;
        cameraTRS = null;
        if (shakeCamera == null || shakeCamera.CanShake() == false)
            return;

        cameraTRS = shakeCamera.CameraTransform;

        currentShake = null;
        // The first entry matching both name and begin type wins; with no match no shake starts.
        foreach (CameraShakeParam param in shakeAnimParams)
        {
            if ((param.animName == animName) && (param.beginType == beginType))
            {
                currentShake = param;
                break;
            }
        }
        if (currentShake == null)
        {
            return;
        }
        shaking = true;
        startTime = Time.time;
        // This is the rest point the camera returns to when the shake ends or is stopped.
        cameraStartPos = cameraTRS.position;
        shakeCamera.OnShakeStart();
    }


    /// <summary>
    /// 每一帧运动
    /// </summary>
    void Update()
    {
        if (shaking && cameraTRS != null)
        {
            // A zero timeScale would divide by zero below, so it is set to 1, which also changes
            // the entry in shakeAnimParams.
            if (currentShake.timeScale == 0)
            {
                currentShake.timeScale = 1;
            }
            // When following the target, the rest point is refreshed each frame so the offset
            // rides on the camera's moving base position.
            if (currentShake.moveByTarget)
            {
                cameraStartPos = shakeCamera.GetNormalPosition();
            }
            float pastTime = Time.time - startTime;
            // timeScale stretches the curve: with timeScale 2 and shakeTime 0.5 the curve is read
            // at pastTime / 2 and the shake lasts 1 second.
            float value = currentShake.shakeCurve.Evaluate(pastTime / currentShake.timeScale);
            Vector3 pos;
            if (currentShake.shakeDirection == ShakeDirection.FACE_DIR)
            {
                // FACE_DIR uses this object's forward, not the camera's.
                pos = cameraStartPos + value * currentShake.valueScale * transform.forward;
            }
            else if (currentShake.shakeDirection == ShakeDirection.CAMERA_DIR)
            {
                pos = cameraStartPos + value * currentShake.valueScale * cameraTRS.forward;
            }
            else//向下震动
            {
                // Subtracting along this object's up means a positive curve value moves the camera
                // down.
                pos = cameraStartPos - value * currentShake.valueScale * transform.up;
            }
            cameraTRS.position = pos;
            if (pastTime >= currentShake.shakeTime * currentShake.timeScale)
            {
                shaking = false;
                cameraTRS.position = cameraStartPos;
                shakeCamera.OnShakeEnd(); 
            }
        }
    }
    /// <summary>
    /// Only acts while shaking, so calling it when idle does nothing.
    /// </summary>
    public void StopShake()
    {
        if (shaking == true)
        {
            shaking = false;
            cameraTRS.position = cameraStartPos;
            shakeCamera.OnShakeEnd();
        }
    }
}
