/*
 * Holds camera view distance and pitch angle limits that are set in the inspector.
 */
using UnityEngine;

public class IzCameraParams: MonoBehaviour 
{
	//最小视距
	public float _MinViewDist = 1f;
	//最大视距
	public float _MaxViewDist = 8f;
	//视距(默认视距)
	public float _OrgViewDist = 4.5f;
	//最小俯仰角度
	public float _MinPitchAngle = 12f;
	//最大俯仰角度
	public float _MaxPitchAngle = 50f;
};
