/*
 * Places a camera behind and above a target each frame while chase is on, and otherwise turns it
 * to face a fixed point. RotateCam sets both the heading and the offset direction that chasing
 * uses. Shake jolts the camera for a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaseCamera : MonoBehaviour 
{
	private Transform trans;
	public Transform target;
	private Quaternion rot;
	private Vector3 offset;
	public float forwardOffset = 2f;
	public float height = 4f;
	public float distance = 5f;
	public float angleX = 25f;
	public float chaseSpeed = 60f;
	public float rotationSpeed = 20f;

	private Vector3 lookAtPos;
	private Vector3 dir;
	public bool chase = true;
	public bool lerpPos;

	void Start () {

		trans = GetComponent<Transform>();

	}
		
	void Update () {
		if(chase)
		{
			// The offset uses the sum of both directions, so at a corner the camera sits back
			// along the diagonal between them. Until RotateCam runs, dir stays zero.
			offset = target.position + target.forward * forwardOffset + dir * -distance + Vector3.up * height;

			if(lerpPos)
				trans.position = Vector3.Lerp(trans.position, offset , Time.deltaTime * chaseSpeed);
			else
				trans.position = offset;

			trans.rotation = Quaternion.Slerp(trans.rotation, rot, Time.deltaTime * rotationSpeed);
		}
		else
		{
			trans.LookAt(lookAtPos);
		}
	}

	public void LookAtThisPos(Vector3 pos)
	{
		lookAtPos = pos;
	}

	public void RotateCam(Vector3 currDir, Vector3 nextDir)
	{
		rot = Quaternion.LookRotation(currDir + nextDir, Vector3.up);
		// Keeps only the yaw, forces a fixed downward pitch of angleX and drops any roll.
		rot.eulerAngles = new Vector3(angleX, rot.eulerAngles.y);

		dir = currDir + nextDir;
	}

	public void Shake(float power, float duration) 
	{
		StartCoroutine(ShakeEffect(power, duration));
	}

	IEnumerator ShakeEffect( float _pow, float _dur)
	{
		float t = _dur;
		while (t > 0.0f)
		{
			t -= Time.deltaTime;
			// The jitter is scaled by the remaining time, so the shake fades out.
			trans.localPosition += Random.insideUnitSphere * _pow * t;
			yield return null;
		}
	}
}
