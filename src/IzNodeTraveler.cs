/*
 * Depth-first walks over a Transform hierarchy that visit each parent before its children and let
 * an ON_WALK callback steer them. TravelNodeFirstStop ends the whole walk at the first false;
 * TravelNodeStep only skips the subtree of a node that returned false. FindFirstNodeByName uses
 * the first kind to stop at the first name match.
 */
using System;
using UnityEngine; 

public class IzNodeTraveler
{
	public delegate bool ON_WALK(Transform kTRS);

	public static bool TravelNodeFirstStop(Transform kTRS, ON_WALK fnWalk)
	{
		if (null == kTRS) {
			return true;
		}

		if (!fnWalk(kTRS)) {
			return false;
		}
		
		for (int i = 0; i < kTRS.childCount; ++i)
		{
			if (!TravelNodeFirstStop(kTRS.GetChild(i), fnWalk)) {
				return false;
			}
		}
	
		return true;
	}

	public static bool TravelNodeStep(Transform kTRS, ON_WALK fnWalk)
	{
		if (null == kTRS) {
			return true;
		}
		
		if (!fnWalk(kTRS)) {
			return false;
		}
		
		for (int i = 0; i < kTRS.childCount; ++i)
		{
			// A false from a child only prunes that child's subtree; its later siblings are still
			// visited.
			if (!TravelNodeStep(kTRS.GetChild(i), fnWalk)) {
				continue;
			}
		}
		
		return true;
	}
    /// <summary>
    /// 按照名称查找结点
    /// </summary>
    public static Transform FindFirstNodeByName(Transform kRoot, String strName)
    {
        Transform kRetTRS = null;
        ON_WALK fnWalk = delegate(Transform kWalkNode)
        {
            if (kWalkNode.name == strName)
            {
                kRetTRS = kWalkNode;
                return false;
            }
            return true;
        };
        TravelNodeFirstStop(kRoot, fnWalk);
        return kRetTRS;
    }
}
