/*
 * Plays a texture animation on this renderer's material. It works either as a flipbook that steps
 * through an _XUnitNum by _YUnitNum grid of frames or, when both counts are 1, as a horizontal
 * offset scroll. RefreshParams derives the tile scale and frame timing, OnEnable resets playback
 * and any start delay, and Update advances time and writes the texture offset. In ONCE mode
 * playback stops on the last frame or at the end of the scroll; in LOOP mode it wraps.
 */
using System;
using UnityEngine;

public class IzUVAnimation : MonoBehaviour
{
    public enum PLAY_MODE
    {
        ONCE, LOOP,
    }
    /// <summary>
    /// 横向有几帧，需要有几个阵列，那么_XUnitNum 为几
    /// </summary>
    public int _XUnitNum = 1;

    /// <summary>
    /// 纵向有几帧，需要有几个阵列，那么_YUnitNum 为几
    /// </summary>
    public int _YUnitNum = 1;

    /// <summary>
    /// 动画播放方式
    /// </summary>
    public PLAY_MODE _PlayMode = PLAY_MODE.ONCE;

    /// <summary>
    /// 每秒播放几帧
    /// </summary>
    public float _FramePerSecond = 10;

    /// <summary>
    /// 以纹理偏移模式播放的话，设置每秒偏移量
    /// </summary>
    public float _OffsetPerSecond = 1.0f;

    /// <summary>
    /// 纹理属性名称，MainTexture或者Normal Texture等类似的属性
    /// </summary>
    public string _TexturePropertyName = "_MainTex";

    /// <summary>
    /// 动画播放前的延迟
    /// </summary>
    public float _Delay = 0.0f;

    /// <summary>
    /// 是否启用网格模式，网格模式用于按X，Y轴切分动画帧，并替换纹理
    /// 的UV偏移坐标与缩放来显示。
    /// </summary>
    bool m_bGridSwitch = false;

    Vector2 m_vec2UVScale;

    Vector2 m_vec2UVOffset;

    bool m_bFinish = false;
    int m_iFrameCount;


    /// <summary>
    /// 每帧时间
    /// </summary>
    float m_fFrameIntervalTime = 0.0f;

    float m_fDelayTick = 0.0f;
    float m_fFrameTick = 0.0f;

    /// <summary>
    /// 非网格模式下，纹理偏移值记录变量
    /// </summary>
    float m_fOffsetMoveStep = 0;

    Renderer m_kRender;

    /// <summary>
    /// 当这个变量设置为true将会在每帧刷新动画参数，包括帧数，纹理缩放等。
    /// 主要用于动画参数实时改变。
    /// </summary>
    public bool _RefreshParamsPerFrame = false;

    void Awake()
    {
        m_kRender = renderer;
        RefreshParams();
    }

    void RefreshParams()
    {
        // E.g. a 4 by 2 grid gives 8 frames and a tile scale of (0.25, 0.5).
        m_iFrameCount = _XUnitNum * _YUnitNum;
        if (_XUnitNum > 1 || _YUnitNum > 1)
        {
            m_bGridSwitch = true;

            // An axis with a count of 1 keeps the scale already set on the material.
            m_vec2UVScale = m_kRender.material.GetTextureScale(_TexturePropertyName);

            if (_XUnitNum > 1)
            {
                m_vec2UVScale.x = 1.0f / _XUnitNum;
            }

            if (_YUnitNum > 1)
            {
                m_vec2UVScale.y = 1.0f / _YUnitNum;
            }

            if (_FramePerSecond > 0)
            {
                m_fFrameIntervalTime = 1.0f / _FramePerSecond;
            }
            else
            {
                Logger.LogError("Invalid _FramePerSecond, use default 10", false);
                _FramePerSecond = 10.0f;
                m_fFrameIntervalTime = 1.0f / _FramePerSecond;
            }
            m_kRender.material.SetTextureScale(_TexturePropertyName, m_vec2UVScale);
        }
        else
        {
            m_bGridSwitch = false;
        }
    }

    void OnEnable()
    {
        m_vec2UVOffset = Vector2.zero;
        
        m_bFinish = false;
        m_fDelayTick = 0.0f;

        if (_Delay > 0.0f)
        {
            // A negative frame tick keeps Update from advancing frames, and the renderer stays
            // hidden, until the delay has passed.
            m_fFrameTick = -1.0f;
            m_kRender.enabled = false;
        }
        else
        {
            m_fFrameTick = 0.0f;
            m_kRender.enabled = true;
        }

        // Scroll mode starts from offset -1, so at an _OffsetPerSecond of 1 a ONCE run takes two
        // seconds to reach 1.
        m_fOffsetMoveStep = -1;
        
        m_kRender.material.SetTextureOffset(_TexturePropertyName, new Vector2(-1, 0));
    }

    void Update()
    {
        if (_RefreshParamsPerFrame)
        {
            RefreshParams();
        }

        if (m_bFinish)
        {
            return;
        }

        //动画播放前的延迟处理
        if (_Delay > 0.0f)
        {
            if (m_fDelayTick >= 0.0f)
            {
                m_fDelayTick += Time.deltaTime;
                if (m_fDelayTick >= _Delay)
                {
                    m_fFrameTick = 0.0f;
                    // Marks the delay as done, so later updates skip this block until OnEnable
                    // resets it.
                    m_fDelayTick = -1.0f;
                    m_kRender.enabled = true;
                }
                else
                {
                    return;
                }
            }
        }

        if (m_fFrameTick >= 0)
        {
            if (m_bGridSwitch)
            {
                // E.g. at 10 frames per second a tick of 0.35 gives frame 3.
                int iFrame = (int)(m_fFrameTick / m_fFrameIntervalTime);
                if (iFrame >= m_iFrameCount)
                {
                    if (_PlayMode == PLAY_MODE.ONCE)
                    {
                        m_bFinish = true;
                        iFrame = m_iFrameCount - 1;
                    }
                }

                if (!m_bFinish)
                {
                    // LOOP wraps, e.g. frame 9 of 8 becomes 1; a finished ONCE run keeps the
                    // clamped last frame.
                    iFrame %= m_iFrameCount;
                }

                Int32 iPosX;
                Int32 iPosY;

                if (_XUnitNum == 1)
                {
                    iPosX = 0;
                    iPosY = iFrame % _YUnitNum;
                }
                else if (_YUnitNum == 1)
                {
                    iPosX = iFrame % _XUnitNum;
                    iPosY = 0;
                }
                else
                {
                    iPosX = iFrame % _XUnitNum;
                    // Frames run left to right, then row by row.
                    iPosY = iFrame / _XUnitNum;
                }

                m_vec2UVOffset.x = m_vec2UVScale.x * iPosX;
                // Row 0 is the top of the texture, so rows are counted down from the top. In a 4
                // by 2 grid, frame 5 is column 1, row 1, giving offset (0.25, 0), and frame 0
                // gives (0, 0.5).
                m_vec2UVOffset.y = m_vec2UVScale.y * (_YUnitNum - iPosY - 1);
            }
            else
            {
                m_fOffsetMoveStep += _OffsetPerSecond * Time.deltaTime;
                if (_PlayMode == PLAY_MODE.ONCE)
                {
                    if (m_fOffsetMoveStep >= 1.0f)
                    {
                        m_bFinish = true;
                        m_fOffsetMoveStep = 1.0f;
                    }
                }

                m_vec2UVOffset.x = m_fOffsetMoveStep;
                m_vec2UVOffset.y = 0;

            }

            m_kRender.material.SetTextureOffset(_TexturePropertyName, m_vec2UVOffset);
            // Time is added after the offset is written, so the first update shows frame 0.
            m_fFrameTick += Time.deltaTime;
        }

    }
}
