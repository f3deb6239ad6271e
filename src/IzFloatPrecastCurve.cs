/*
 * Holds three sets of a height curve, a horizontal speed curve and a float point, plus extra
 * curves, and serves them by index. The constructor stores the first instance created in ms_kSig
 * and logs an error for any later instance. GetCurve fills the _FCI array from the three sets on
 * its first call and then returns entries by index.
 */
using UnityEngine;

//////////本类用于获取预置的FLOAT曲线////

public class IzFloatPrecastCurve: MonoBehaviour
{
	public  static IzFloatPrecastCurve ms_kSig;

    public class FLOAT_CURVE_INFO
    {
        public AnimationCurve _HeightCurve;
        public AnimationCurve _XZSpeedCurve;
        public Vector2 _FloatPoint;
    };

	public AnimationCurve _HeightCurve0;
	public AnimationCurve _XZSpeedCurve0;
	public Vector2 _FloatPoint0;

	public AnimationCurve _HeightCurve1;
	public AnimationCurve _XZSpeedCurve1;
	public Vector2 _FloatPoint1;

	public AnimationCurve _HeightCurve2;
	public AnimationCurve _XZSpeedCurve2;
	public Vector2 _FloatPoint2;

	public AnimationCurve[] _ExtCurves;

    protected FLOAT_CURVE_INFO[] _FCI =new FLOAT_CURVE_INFO[3];

	public IzFloatPrecastCurve()
	{
		if(ms_kSig != null)
		{
			Logger.LogError("This is a singlon: " + this, false);
			return;
		}
		ms_kSig = this;
    }
    /// <summary>
    /// Entries hold references to the same curve objects, so edits made inside a curve show
    /// through. Once the array is filled, however, a reassigned field or a changed float point is
    /// not picked up.
    /// </summary>
    private void RefreshInternalData()
    {
        int i;
        for (i = 0;i< _FCI.Length;i++)
        {
            _FCI[i] = new FLOAT_CURVE_INFO();
        }
        _FCI[0]._HeightCurve = _HeightCurve0;
        _FCI[0]._XZSpeedCurve = _XZSpeedCurve0;
        _FCI[0]._FloatPoint = _FloatPoint0;

        _FCI[1]._HeightCurve = _HeightCurve1;
        _FCI[1]._XZSpeedCurve = _XZSpeedCurve1;
        _FCI[1]._FloatPoint = _FloatPoint1;

        _FCI[2]._HeightCurve = _HeightCurve2;
        _FCI[2]._XZSpeedCurve = _XZSpeedCurve2;
        _FCI[2]._FloatPoint = _FloatPoint2;
    }
    public FLOAT_CURVE_INFO GetCurve(int iIndex)
    {
        // Only indexes 0 to 2 have entries, and an index of 3 or more returns null.
        if (iIndex >= _FCI.Length)
        {
            return null;
        }
        if(_FCI[0] == null)
        {
            RefreshInternalData();
        }
        return _FCI[iIndex];
    }

	public AnimationCurve GetExtCurve(int iIndex)
	{
		if(_ExtCurves == null)
		{
			return null;
		}
		// Returns null when no extra curves are set or the index is past the end of the array.
		if(iIndex >= _ExtCurves.Length)
		{
			return null;
		}
		return _ExtCurves[iIndex];
	}
};
