/*
 * Keeps this object's camera aimed at a target. Start makes sure a Camera exists, adding a
 * forward-rendered one without HDR or occlusion culling if needed. LateUpdate then turns the
 * transform toward the target each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IzForMaxCameraAni : MonoBehaviour {

    public Camera _CtrlCamera;
    public Transform _LookAtTarget;

    protected Transform m_kCameraTRS;
	void Start () 
    {
        _CtrlCamera = GetComponent<Camera>();
        if (_CtrlCamera == null)
        {
            _CtrlCamera = gameObject.AddComponent<Camera>();
            _CtrlCamera.depthTextureMode = DepthTextureMode.None;
            _CtrlCamera.hdr = false;
            _CtrlCamera.useOcclusionCulling = false;
            _CtrlCamera.renderingPath = RenderingPath.Forward;
        }

        m_kCameraTRS = transform;

        // For an object named "Cam", the target must be a sibling named "Cam.Target"; without a
        // parent, no target is looked up.
        string sTargetName = name + ".Target";
        if (transform.parent != null)
        {
            _LookAtTarget = transform.parent.FindChild(sTargetName);
        }
	}

	// Update is called once per frame
	void LateUpdate ()
    {
        if (_LookAtTarget != null 
            && _CtrlCamera != null)
        {
            m_kCameraTRS.LookAt(_LookAtTarget);
        }
	}
}
