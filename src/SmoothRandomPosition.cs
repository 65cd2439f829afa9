using UnityEngine;

/// <summary>
/// Drifts the object toward random points within range of its start. Larger jumps move faster but
/// keep a similar duration.
/// </summary>
public class SmoothRandomPosition : MonoBehaviour {
	public float speed = 0.5f;
	public float range = 0.2f;

	private Vector3 position;
	private Vector3 offset;
	private float mag;
	private float time;
	private float spd;

	// Use this for initialization
	void Start () {
		position = transform.position;
		spd = speed;
		time = 0.1f;
		mag = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;

		if(time <= 0)
		{
			offset = Random.insideUnitSphere * range;
			mag = offset.magnitude;
			spd = speed * mag;
			// Time until the next target is the inverse of the speed, the same for each jump: with
			// speed 0.5 the wait is 2 seconds.
			time = 1/speed;
		}

		transform.position = Vector3.Slerp(transform.position, position + offset, Time.deltaTime * spd);
	}
}
