/*
 * Passes OnAniEnd calls on to UIMainLoading.Instance.OnBeginAniEnd.
 */
using UnityEngine;

public class UILoadingAniEvent : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

    void OnAniEnd()
    {
        UIMainLoading.Instance.OnBeginAniEnd();
    }
}
