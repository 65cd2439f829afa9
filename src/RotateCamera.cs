using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Menu orbit around the world origin, driven by horizontal mouse drag.
/// </summary>
public class RotateCamera : MonoBehaviour {

	private Transform trans;
	public bool freeze;
	public float speed;
	private float angle = 0f;

	// Use this for initialization
	void Start () {
		trans = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!freeze)
			OrbitCamera();
	}

	void OrbitCamera(){

		//if mouse is pressed
		if (Input.GetMouseButton(0) && 
		//check that cursor is not pointing at UI object				
		!EventSystem.current.IsPointerOverGameObject())
		{
			// Rotation is per frame, with no deltaTime, so speed scales mouse movement directly.
			angle = Input.GetAxis("Mouse X") * speed;
			trans.RotateAround(Vector3.zero, Vector3.up , angle); 
			angle = 0f;
		}
	}

}
