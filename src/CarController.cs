using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives one run: accelerates along the current row, drifts while the button is held, and ends the
/// run on a wall hit. Requires a track reference and a car selected in PlayerPrefs.
/// </summary>
public class CarController : MonoBehaviour {

	public TrackGenerator track;

	/* Transforms */
	private Transform trans;
	private Transform FLWheel;
	private Transform FRWheel;
	private Transform RLWheel;
	private Transform RRWheel;
	private Transform[] visualWheels = new Transform[4];
	private CarInfo carInfo;
	private Skidmark[] skids;
	//tire smokes
	private List<ParticleSystem> smoke = new List<ParticleSystem>(4);
	private GameObject car;

	private CarState state;
	private Vector3 currDirection, nextDirection;
	private Vector3 currentRowStartPos;
	private Quaternion targetBodyRotation,targetFLRotation,targetFRRotation;
	private float carRotationSpeed = 360f;
	//current forward speed
	private float currentSpeed;
	private bool crashed;

	//needed to calculate score
	private bool cornerPassed = true;


	private void Start () {

		trans = GetComponent<Transform>();
		if(track == null)
			Debug.LogError("TrackGenerator script is not assigned to CarController");

		LoadCarInfo();
		InstantiateCarModel();
		GetWheelMountPoints();
		GetSkidmarks();
		GetSmoke();
		SetupWheels();
		GetDirections();

		currentRowStartPos = track.GetRowStartPosition(0);

		GameManager.instance.cam.RotateCam(currDirection,nextDirection);
		currentSpeed = 0f;
	}

	void LoadCarInfo()
	{
		//receive cardata prefab's name
		string name = PlayerPrefs.GetString("SelectedCar");
		//load the cardata
		carInfo = Resources.Load(name, typeof(CarInfo)) as CarInfo; 
	}

	//distinguish between car directions
	void GetDirections() {

		//get current row direction
		currDirection = track.GetDirections(0);
		//next row direction
		nextDirection = track.GetDirections(1);
	}

	void InstantiateCarModel()
	{
		car = Instantiate(carInfo.carBody, trans.position, trans.rotation);
		car.transform.SetParent(trans, false);
	}

	void GetWheelMountPoints()
	{
		if(carInfo.carBody == null)
			Debug.LogError("CarBody prefab is not assigned!");
		FLWheel = car.transform.FindChild("FLWheel");
		FRWheel = car.transform.FindChild("FRWheel");
		RLWheel = car.transform.FindChild("RLWheel");
		RRWheel = car.transform.FindChild("RRWheel");
		if(FLWheel == null || FRWheel == null || RLWheel == null || RRWheel == null)
			Debug.LogError("Some of wheel holders cannot be found!");

	}

	void GetSkidmarks()
	{
		skids = trans.GetComponentsInChildren<Skidmark>();
	}

	void GetSmoke()
	{
		GameObject particle = null;

		//if drivetrain is not RWD
		if(carInfo.drivetrain != Drivetrain.RearWheel)
		{
			//instantiate smoke particles to wheel holders front wheels
			particle = Instantiate(Resources.Load("Particles/Smoke"), FLWheel.position, Quaternion.identity) as GameObject;
			smoke.Add(particle.GetComponent<ParticleSystem>());
			particle.transform.SetParent(FLWheel, true);

			particle = Instantiate(Resources.Load("Particles/Smoke"), FRWheel.position, Quaternion.identity) as GameObject;
			smoke.Add(particle.GetComponent<ParticleSystem>());
			particle.transform.SetParent(FRWheel, true);
		}	

		//if drivetrain is not FWD
		if(carInfo.drivetrain != Drivetrain.FrontWheel)
		{
			//instantiate smoke particles to wheel holders rear wheels
			particle = Instantiate(Resources.Load("Particles/Smoke"), RRWheel.position, Quaternion.identity) as GameObject;
			smoke.Add(particle.GetComponent<ParticleSystem>());
			particle.transform.SetParent(RRWheel, true);
			particle = Instantiate(Resources.Load("Particles/Smoke"), RLWheel.position, Quaternion.identity) as GameObject;
			smoke.Add(particle.GetComponent<ParticleSystem>());
			particle.transform.SetParent(RLWheel, true);
		}

		TurnSmoke(false);
	}

	void SetupWheels()
	{
		//FRONT LEFT
		visualWheels[0] = Instantiate(carInfo.wheelPrefab, FLWheel.position, FLWheel.rotation).transform;
		visualWheels[0].transform.SetParent(FLWheel);
		//REAR LEFT
		visualWheels[1] = Instantiate(carInfo.wheelPrefab, RLWheel.position, RLWheel.rotation).transform;
		visualWheels[1].transform.SetParent(RLWheel);
		//FRONT RIGHT
		visualWheels[2] = Instantiate(carInfo.wheelPrefab, FRWheel.position, FRWheel.rotation).transform;
		visualWheels[2].transform.SetParent(FRWheel);
		//REAR RIGHT
		visualWheels[3] = Instantiate(carInfo.wheelPrefab, RRWheel.position, RRWheel.rotation).transform;
		visualWheels[3].transform.SetParent(RRWheel);
	}
		
	void Update () {

		if(crashed)
			return;

		if(state == CarState.MoveForward)
		{
			//user input
			if(Input.GetMouseButton(0) && cornerPassed)
			{
				// Blocks a second drift until the car leaves the current Corner trigger, so each
				// corner allows only one drift.
				cornerPassed = false;	//this will activate when car leaves the corner object
		
				// Maps steerAngle (10..60) to 0.17..1. For example, 30 gives 0.5, so front-wheel
				// drive points the body at next + 0.5*curr and other drivetrains at next -
				// 0.5*curr.
				float angle = carInfo.steerAngle / 60f;
	
				if(carInfo.drivetrain == Drivetrain.FrontWheel)
					angle = 1f - angle;
				else
					angle *= -1f;
	
				targetBodyRotation = Quaternion.LookRotation(nextDirection + currDirection * angle, Vector3.up);
				targetFLRotation = Quaternion.LookRotation(nextDirection, trans.up);
				targetFRRotation = Quaternion.LookRotation(-nextDirection, trans.up);

				Skidmarks(true);	//if true emit skidmarks
				TurnSmoke(true);
				state = CarState.Drifting;
			}
				
			MoveForward();
			SpinWheels();
		}
		else if(state == CarState.Drifting)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// On release the car turns into the next row. The direction two rows ahead becomes
				// next, because the track has not yet dropped the row behind.
				currDirection = nextDirection;
				nextDirection = track.GetDirections(2);
				GameManager.instance.cam.RotateCam(currDirection,nextDirection);
	
				targetBodyRotation = Quaternion.LookRotation(currDirection, Vector3.up);
	
				// Each completed drift costs 10% of the speed, so 100 becomes 90.
				currentSpeed *= 0.9f;	//decrease speed
	
				Skidmarks(false);
				TurnSmoke(false);
				state = CarState.MoveForward;
			}
	
			Drift();
			SpinWheels();
		}

		// Runs in both states, so the body keeps easing toward the last target at up to 360
		// degrees per second.
		trans.rotation = Quaternion.RotateTowards(trans.rotation, targetBodyRotation, Time.deltaTime * carRotationSpeed);

		//steer the front tires visually
		FRWheel.rotation = Quaternion.RotateTowards(FRWheel.rotation, targetFRRotation, Time.deltaTime * 270);
		FLWheel.rotation = Quaternion.RotateTowards(FLWheel.rotation, targetFLRotation, Time.deltaTime * 270);
	}

	void MoveForward()
	{
		//increace speed
		currentSpeed += carInfo.acceleration * Time.deltaTime;
		//if it rises above car's maximum speed, limit it to it's top speed.
		if(currentSpeed >= carInfo.topSpeed)
			currentSpeed = carInfo.topSpeed;

		//move picie forward
		trans.Translate(currDirection * currentSpeed * Time.deltaTime, Space.World);

		//guide the car to the center line
		if(cornerPassed)
			GuideCarToTheMiddle();
	}

	//little constant correction while moving
	private void GuideCarToTheMiddle()
	{
		if(!cornerPassed)
			return;
		
		//correct car's location (this is just a small bugfix)
		if(Mathf.Abs(currDirection.x) > Mathf.Abs(currDirection.z))
		{
			float distToCenter = Mathf.Abs(trans.position.z - currentRowStartPos.z);
			// The factor goes from 1 when stopped to 2 at top speed, so faster cars snap back to
			// the row line faster.
			float factor = 1f + currentSpeed/carInfo.topSpeed;
			trans.position = Vector3.MoveTowards(trans.position, new Vector3(trans.position.x, trans.position.y, currentRowStartPos.z),  distToCenter * Time.deltaTime * factor);
		}
		else
		{	
			float dist = Mathf.Abs(trans.position.x - currentRowStartPos.x);
			//add a temp multiplier
			float factor = 1f + currentSpeed/carInfo.topSpeed;
			trans.position = Vector3.MoveTowards(trans.position, new Vector3(currentRowStartPos.x, trans.position.y, trans.position.z), dist * Time.deltaTime * factor);
		}

	}

	void Drift()
	{
		// During a drift the car keeps travelling in the old row's direction while the body turns,
		// and grip bleeds speed off.
		trans.Translate(currDirection * currentSpeed * Time.deltaTime, Space.World);

		//decreate speed
		currentSpeed -= carInfo.grip * Time.deltaTime;

		//check if speed is below zero and clamp it
		if(currentSpeed <= 0)
			currentSpeed = 0;
		else{
			//increase the drift score
			GameManager.instance.AddDriftScore(currentSpeed / 10f * carInfo.grip * Time.deltaTime);
			//add smoke while drifting
			SmokeBasedOnSpeed();
		}

	}

	/// <summary>
	/// Right-side wheels spin with the opposite sign, presumably because their models face the
	/// other way; during a drift only the driven axles spin.
	/// </summary>
	void SpinWheels()
	{
		if(state == CarState.MoveForward)	//turn all wheels forward indicating fwd motion
		{
			//rotate left wheels fwd
			visualWheels[0].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime, Space.Self);
			visualWheels[1].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime, Space.Self);
			//rotate right wheels fwd (notice the minus)
			visualWheels[2].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime * -1, Space.Self);
			visualWheels[3].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime * -1, Space.Self);
		}
		else if(state == CarState.Drifting)	//if rwd, spin rear wheels fwd, else spin all wheels fwd
		{
			//rotate rear wheels fwd (notice the minus)
			if(carInfo.drivetrain != Drivetrain.FrontWheel)
			{
				visualWheels[1].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime, Space.Self);
				visualWheels[3].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime * -1, Space.Self);
			}

			//rotate front wheels if not rwd
			if(carInfo.drivetrain != Drivetrain.RearWheel)
			{
				visualWheels[0].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime , Space.Self);
				visualWheels[2].Rotate(Vector3.right * currentSpeed * 180f * Time.deltaTime * -1, Space.Self);
			}
		}
	}

	void CrashCarAt (Vector3 crashPosition)
	{
		crashed = true;

		//set crash particle position to middle of the car and crashing wall
		crashPosition = (crashPosition + trans.position) / 2;
		crashPosition.y = 0f;

		currentSpeed = 0;
		Skidmarks(false);

		// GameOver runs before the camera target is set; the car object is destroyed last, so
		// trans is still valid above.
		GameManager.instance.GameOver();
		GameManager.instance.cam.LookAtThisPos(crashPosition);

		//particle effect
		Instantiate(GameManager.instance.crashEffect, crashPosition, Quaternion.identity);

		Destroy(this.gameObject);

	}

	void Skidmarks(bool on)
	{
		if(skids.Length <= 0)
			return;

		for (int i = 0; i < skids.Length; i++) 
		{
			skids[i].emit = on;
		}
	}

	void TurnSmoke(bool on)
	{
		for (int i = 0; i < smoke.Count; i++) {
			var em = smoke[i].emission;
			em.enabled = on;
		}
	}

	void SmokeBasedOnSpeed ()
	{
		// Smoke opacity follows the speed ratio, going from 0 when stopped to 1 at top speed.
		float alpha = currentSpeed / carInfo.topSpeed;
		for (int i = 0; i < smoke.Count; i++) {
			smoke[i].startColor = new Color(1f,1f,1f,alpha);
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag("Wall"))
		{
			CrashCarAt(other.contacts[0].point);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Corner"))
		{
			// Leaving a corner advances the track, so the directions and row start are read again
			// from the new rows 0 and 1.
			track.CornerPassed();	//delete row behind
			GetDirections();
			currentRowStartPos = track.GetRowStartPosition(1);
			cornerPassed = true;	//for correcting the position
		}
	}
}
