using UnityEngine;

public class RotationCtrl : MonoBehaviour {
	public Vector3 rotationAxis  = Vector3.up;
	public float rotSpeed  = 360f;
	
	private Transform myTrans;
	private Vector3 startPos;
	
	public Transform centerTransform;
	private Vector3 dir;
	private float radius;
	private float angle;
	
	public bool reset  = true;

	void Start () {
		myTrans  = transform;
		startPos  = myTrans.position;
		
		Init();
	}

	void  Update () {
		// Setting reset puts the object back at its start position and restarts the orbit angle.
		if(reset){
			Init();
		}
		
		// Without a center the object spins in place about its own axis.
		if (centerTransform == null) {
			myTrans.rotation = myTrans.rotation * Quaternion.AngleAxis(rotSpeed * Time.deltaTime, rotationAxis);
		} 
		else {
			// Orbit angle is kept below 360 so it does not grow without bound.
			angle += rotSpeed * Time.deltaTime;			
			
			myTrans.position  = Quaternion.AngleAxis(angle, rotationAxis) * dir * radius + centerTransform.position;	
			
			if(angle > 360) {
				angle = angle % 360;	
			}
		}
	}
	
	void Init () {
		reset  = false;
		
		myTrans.position  = startPos;
		
		angle = 0;
		
		if (centerTransform != null) {
			// Cross product gives a direction perpendicular to the axis, e.g. axis up (0,1,0)
			// gives (0,0,-1). An axis along z is parallel to its swapped vector, so it takes up.
			dir = Vector3.Cross(rotationAxis, new Vector3(rotationAxis.y, -rotationAxis.x, -rotationAxis.z));
			if (dir == Vector3.zero) dir = Vector3.Cross(rotationAxis, Vector3.up);
			radius = (startPos - centerTransform.position).magnitude;
		}
	}

}
