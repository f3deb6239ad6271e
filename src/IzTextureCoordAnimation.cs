/*
 * Scrolls and stretches one texture of this renderer's material over time. Each frame it grows the
 * offset and scale read at Start by their per-second speeds, e.g. an _OffsetSpeed of (0.5, 0)
 * moves the offset by (1, 0) over two seconds.
 */
using UnityEngine;

class IzTextureCoordAnimation : MonoBehaviour
{
    Material m_kMatl;
    public Vector2 _OffsetSpeed = Vector2.zero;
    public Vector2 _ScaleSpeed = Vector2.zero;
    Vector2 m_vec2Scale = Vector2.one;
    Vector2 m_vec2Offset = Vector2.zero;

    public string _CtrlTextureProperty = "_MainTex";
    void Start()
    {
        Renderer kRend = renderer;
        if (kRend == null)
        {
            return;
        }

        // Renderer.material gives this renderer its own material instance, so other objects that
        // share the material are not animated.
        m_kMatl = kRend.material;
        if (m_kMatl != null && m_kMatl.HasProperty(_CtrlTextureProperty))
        {
            m_vec2Scale = m_kMatl.GetTextureScale(_CtrlTextureProperty);
            m_vec2Offset = m_kMatl.GetTextureOffset(_CtrlTextureProperty);
        }
    }

    public string ctrlTextureName
    {
        get
        {
            return _CtrlTextureProperty;
        }
        set
        {
            // A name the material lacks is ignored. Before Start, m_kMatl is null and any name is
            // accepted.
            if (m_kMatl != null && !m_kMatl.HasProperty(value))
            {
                return;
            }
            _CtrlTextureProperty = value;
            if (m_kMatl != null && m_kMatl.HasProperty(_CtrlTextureProperty))
            {
                // Accumulation restarts from the new property's current scale and offset.
                m_vec2Scale = m_kMatl.GetTextureScale(_CtrlTextureProperty);
                m_vec2Offset = m_kMatl.GetTextureOffset(_CtrlTextureProperty);
            }
        }
    }
    void Update()
    {
        if (m_kMatl == null || _CtrlTextureProperty == null)
        {
            return;
        }

        if (_ScaleSpeed != Vector2.zero)
        {
            m_vec2Scale += _ScaleSpeed * Time.deltaTime;
            m_kMatl.SetTextureScale(_CtrlTextureProperty, m_vec2Scale);
        }

        if (_OffsetSpeed != Vector2.zero)
        {
            m_vec2Offset += _OffsetSpeed * Time.deltaTime;
            m_kMatl.SetTextureOffset(_CtrlTextureProperty, m_vec2Offset);
        }
    }
}
