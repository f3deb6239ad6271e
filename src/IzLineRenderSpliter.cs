/*
 * Places _SplitNum evenly spaced points of the attached LineRenderer on the straight line from
 * _StartPos to _EndPos. It redraws every frame only while _UpdateFrame is set, and it also runs in
 * the editor.
 */
using UnityEngine;

//表现类, 用于动态平分LINE RENDER的线段.
[ExecuteInEditMode()]
public class IzLineRenderSpliter : MonoBehaviour {
    protected LineRenderer m_kLR = null;

    //是否层帧刷新
    public bool _UpdateFrame;

    //开始点
    public Vector3 _StartPos;

    //终止点
    public Vector3 _EndPos;

    //节点个数
    public int _SplitNum = 2;


    void Start()
    {
        // Without a LineRenderer, m_kLR stays null, so Refresh and Update do nothing.
        m_kLR = this.GetComponent<LineRenderer>();
        if(m_kLR == null)
        {
            Logger.LogWarn("Can not find LineRenderer!");
            return;
        }
    }

    public void Refresh()
    {
        if (m_kLR == null)
        {
            return;
        }
        m_kLR.SetVertexCount(_SplitNum);
        int i;
        Vector3 kPos;
        Vector3 kDir = _EndPos - _StartPos;
        float fDist = kDir.magnitude;
        // _SplitNum points make _SplitNum-1 gaps. For example, from (0,0,0) to (0,0,6) with 4
        // points, each gap is 2, giving z values of 0, 2, 4 and 6.
        float fPerDist = fDist / (_SplitNum - 1.0f);
        kDir.Normalize();

        for (i = 0; i < _SplitNum; i++)
        {
            kPos = _StartPos + kDir* (fPerDist*i);
            m_kLR.SetPosition(i, kPos);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (m_kLR == null)
        {
            return;
        }
        if(_UpdateFrame)
        {
            Refresh();
        }
    }
 }
