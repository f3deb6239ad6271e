/*
 * Gives the current role a point light that exists only as shader globals. Initialize copies the
 * scene's template light named by ROLE_POINT_LIGHT_NAME, hides the template, disables the copy's
 * Light component and parents the copy to the role. While the controller is active, Update pushes
 * the copy's position, range, intensity and color to the g_PointLight globals whenever they
 * change. An Animator on the copy can play light animations, and the IzRoleLightAniEvent relay
 * returns it to the "empty" state when any other animation ends. The instance registers itself in
 * ms_kSig, and a static field keeps the light copy for reuse by later Initialize calls.
 */
using System;

using UnityEngine;

class IzRoleLightAniEvent : MonoBehaviour
{
    /// <summary>
    /// Receives animation events on the light copy and forwards each animation's end to the owning
    /// controller.
    /// </summary>
    public IzRolePointLightCtrl m_kRPLC;
    public void SetRPLC(IzRolePointLightCtrl kRPLC)
    {
        m_kRPLC = kRPLC;
    }

    /// <summary>
    /// The name matches the animation event; nothing happens until SetRPLC has set a controller.
    /// </summary>
    public void OnEnd(string strAniName)
    {
        if (m_kRPLC != null)
        {
            m_kRPLC.OnAniEnd(strAniName);
        }
    }
}
/// <summary>
/// 角色的POINT LIGHT对象
/// </summary>
public class IzRolePointLightCtrl : MonoBehaviour
{
    public const string ROLE_POINT_LIGHT_NAME = "WHH_PointLight0";

    /// <summary>
    /// 不能随意更改此变量，与动画名称相关
    /// </summary>
    const string ORG_LIGHT_STATE = "empty";
    
    public static IzRolePointLightCtrl ms_kSig = null;

    private static GameObject ms_kLightGO = null;

    private bool m_bActive;
    private bool m_bHasLight;

    #region 动态创建每个角色的光
    private Light m_kLight;
    private Transform m_kLightTRS;

    /// <summary>
    /// 动画控制
    /// </summary>
    private Animator m_kAnt;
    #endregion

    private float m_fOrgIntensity;
    
    private Vector3 OrgPointLightPos;
    private float OrgPointLightRange;
    private float OrgPointLightIntensity;
    private Color OrgPointLightColor;

    public IzRolePointLightCtrl()
    {
        // A second instance leaves the first one registered and keeps its own flags at their
        // defaults, so it stays inactive.
        if (ms_kSig != null)
        {
            Logger.LogError("Add duplicate IzRolePointLightCtrl, delete previous.", false);
            return;
        }
        ms_kSig = this;
        m_bActive = true;
        m_bHasLight = false;
    }

    void Start()
    {
        
    }
    public void Release()
    {
        ms_kSig = null;
        m_bActive = false;
        m_bHasLight = false;

        if (m_kLightTRS != null)
        {
            // Detaching keeps the copy from being destroyed along with the role. Because
            // ms_kLightGO is cleared, the next Initialize searches for a template again.
            m_kLightTRS.parent = null;
            m_kLightTRS = null;
        }
        ms_kLightGO = null;
        m_kLight = null;

        Destroy(this);
    }

    public bool Initialize(Transform kRoleTRS, Transform kSceneTRS)
    {
        // The copy is shared through the static field, so only the first call, or the first call
        // after Release, searches for the template.
        if (ms_kLightGO == null)
        {
            Transform kTRS = null;
            if (kSceneTRS != null)
            {
                kTRS = IzNodeTraveler.FindFirstNodeByName(kSceneTRS, ROLE_POINT_LIGHT_NAME);
            }
            else
            {
                GameObject kGO = GameObject.Find(ROLE_POINT_LIGHT_NAME);
                if (kGO != null)
                {
                    kTRS = kGO.transform;
                }
            }
            
            if (kTRS != null)
            {
                ms_kLightGO = GameObject.Instantiate(kTRS.gameObject) as GameObject;

                // Hides the template so that only the copy stays active.
                if (kTRS.gameObject.activeSelf)
                {
                    kTRS.gameObject.SetActive(false);
                }
            }
        }

        if (ms_kLightGO == null)
        {
            // Without a template the controller removes itself and reports failure.
            Release();
            return false;
        }

        ms_kLightGO.SetActive(true);
        try
        {
            m_kLight = ms_kLightGO.GetComponent<Light>();
            // The Light is disabled and culls nothing, because its values are only read and sent
            // to shaders. If the copy has no Light, the error is logged and m_kLight stays null;
            // the setter and RefreshParameters both check for this.
            m_kLight.enabled = false;
            m_kLight.cullingMask = 0;
            m_fOrgIntensity = m_kLight.intensity;
        }
        catch (Exception e)
        {
            Logger.LogError("Initialize IzRolePointLightCtrl Light error" + e.StackTrace, false);
        }

        m_kLightTRS = ms_kLightGO.transform;

        m_kLightTRS.parent = kRoleTRS;
        // Places the light 1.2 units above the role's origin.
        m_kLightTRS.localPosition = new Vector3(0.0f, 1.2f, 0.0f);
        m_kLightTRS.localRotation = Quaternion.identity;
        m_kLightTRS.localScale = Vector3.one;

        m_kAnt = ms_kLightGO.GetComponent<Animator>();
        if (m_kAnt != null)
        {
            IzRoleLightAniEvent kEvent = ms_kLightGO.GetComponent<IzRoleLightAniEvent>();
            if (kEvent == null)
            {
                kEvent = ms_kLightGO.AddComponent<IzRoleLightAniEvent>();
            }
            // The relay is added at most once and pointed at this controller, so animation end
            // events reach OnAniEnd.
            kEvent.SetRPLC(this);
        }

        m_bHasLight = true;
        return true;
    }

    public bool hasLight
    {
        get { return m_bHasLight; }
    }

    /// <summary>
    /// Ignored until Initialize succeeds with a Light on the copy. Turning off stores the current
    /// intensity and sets it to zero, pushing the zero global at once because Update stops
    /// refreshing while inactive.
    /// </summary>
    public bool enable
    {
        get { return m_bActive; }
        set 
        {
            if (!m_bHasLight || m_kLight == null)
            {
                return;
            }
            if (m_bActive == value) 
            {
                return;
            }
            
            m_bActive = value;

            if (m_bActive)
            {
                m_kLight.intensity = m_fOrgIntensity;
            }
            else
            {
                m_fOrgIntensity = m_kLight.intensity;
                m_kLight.intensity = 0.0f;
                if (!OrgPointLightIntensity.Equals(m_kLight.intensity))
                {
                    OrgPointLightIntensity = m_kLight.intensity;
                    Shader.SetGlobalFloat("g_PointLightIntensity", m_kLight.intensity * 2.0f);
                }

            }
        }
    }

    public Light sceneLight
    {
        get
        {
            return m_kLight;
        }
    }

    /// <summary>
    /// 动画事件，用于回传灯光动画播放结束
    /// </summary>
    /// <param name="strAniName"></param>
    public void OnAniEnd(string strAniName)
    {
        // The end of the "empty" state itself is ignored, which keeps that event from restarting
        // it.
        if (strAniName != ORG_LIGHT_STATE)
        {
            PlayLightAni(ORG_LIGHT_STATE, 0.1f);
        }
    }

    public void PlayLightAni(string strAni, float fFadeTime = 0.01f)
    {
        if (m_kAnt != null)
        {
            m_kAnt.CrossFade(strAni, fFadeTime); 
        }
    }

    public void RefreshParameters()
    {
        // The position follows the role because the copy is parented to it.
        if (m_kLightTRS != null && !Engine.GameTools.Approximately(OrgPointLightPos, m_kLightTRS.position))
        {
            OrgPointLightPos = m_kLightTRS.position;
            Shader.SetGlobalVector("g_PointLightPos", m_kLightTRS.position);
        }
        if (m_kLight != null)
        {
            if (!OrgPointLightRange.Equals(m_kLight.range))
        {
            OrgPointLightRange = m_kLight.range;
            Shader.SetGlobalFloat("g_PointLightRange", m_kLight.range);
        }

        if (!OrgPointLightIntensity.Equals(m_kLight.intensity))
        {
            OrgPointLightIntensity = m_kLight.intensity;
            // Doubled like the other intensity globals, e.g. 1.5 is written as 3.
            Shader.SetGlobalFloat("g_PointLightIntensity", m_kLight.intensity * 2.0f);
        }

        if (!m_kLight.color.Equals(OrgPointLightColor))
        {
            OrgPointLightColor = m_kLight.color;
            Shader.SetGlobalColor("g_PointLightColor", m_kLight.color);
        }

        }
    }

    void Update()
    {
        if (!m_bHasLight)
        {
            return;
        }

        // An inactive controller stops refreshing, so the zero intensity pushed by the setter
        // stays in place.
        if (m_bActive)
        {
            RefreshParameters();

        }
    }
}
