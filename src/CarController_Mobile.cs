/*
 * Drives a car along a track of axis-aligned straights and 90-degree corners. While moving forward
 * it accelerates along the current direction and pulls sideways toward the current row's line.
 * Holding the mouse button starts a drift that turns the body toward the next direction and turns
 * speed into drift score, and releasing it makes the next direction the travel direction. Start
 * must run in order: load the CarInfo asset named in PlayerPrefs, create its body, find the four
 * wheel mounts under it, then attach the wheel prefabs. Leaving a "Corner" trigger moves the
 * track's direction window forward, and touching a "Wall" ends the game.
 */
using UnityEngine;

public class CarController_Mobile : MonoBehaviour {

    public TrackGenerator track;

    private CarInfo carInfo;
    private Transform trans;
    private Transform FLWheel, FRWheel, RLWheel, RRWheel;
    /// <summary>
    /// SpinWheels relies on this order: indices 0 and 1 are the left wheels, spun one way, and 2
    /// and 3 the right wheels, spun the opposite way.
    /// </summary>
    private Transform[] visualWheels = new Transform[4]; // 0 FL, 1 RL, 2 FR, 3 RR
    private GameObject car;
    /// <summary>
    /// Degrees per second for the body's RotateTowards, so a 90-degree turn takes 0.25 s.
    /// </summary>
    private float carRotationSpeed = 360f;
    private CarState state = CarState.MoveForward;
    private Vector3 currDirection;
    private Vector3 nextDirection;
    private Vector3 currentRowStartPos;
    private Quaternion targetBodyRotation;
    private Quaternion targetFLRotation;
    private Quaternion targetFRRotation;
    private float currentSpeed = 0;
    /// <summary>
    /// Set false when a drift starts and true again only in OnTriggerExit on a corner, so each
    /// corner allows one drift and lane centering pauses until the corner is left.
    /// </summary>
    private bool cornerPassed = true;
    private bool crashed = false;

	void Start()
	{
        trans = GetComponent<Transform>();
        if (track == null)
        {
            Debug.LogError("TrackGenerator script is not assigned to CarController");
        }

        LoadCarInfo();
        InstantiateCarModel();
        GetWheelMountPoints();
        SetupWheels();
        GetDirections();
        // The right front mount faces the reverse direction of the left one; Update writes both
        // mount rotations directly every frame.
        targetFLRotation = Quaternion.LookRotation(currDirection, trans.up);
        targetFRRotation = Quaternion.LookRotation(-currDirection, trans.up);

        // A row's start position is the position of its corner tile; only its coordinate across
        // the travel axis is used, as the lane line.
        currentRowStartPos = track.GetRowStartPosition(0);
        GameManager.instance.cam.RotateCam(currDirection, nextDirection); // set camera to first direction
        currentSpeed = 0;
	}

    private void LoadCarInfo()
    {
        // If no CarInfo of that name exists in Resources, carInfo becomes null and the setup calls
        // after it in Start fail.
        string name = PlayerPrefs.GetString("SelectedCar");
        carInfo = Resources.Load(name, typeof(CarInfo)) as CarInfo;
    }

    private void GetDirections()
    {
        // Index 0 is the direction of the current row and index 1 the direction after its corner;
        // re-reading both after the track shifts its list gives the new pair.
        currDirection = track.GetDirections(0);
        nextDirection = track.GetDirections(1);
    }

    private void InstantiateCarModel()
    {
        car = Instantiate(carInfo.carBody, trans.position, trans.rotation);
        car.transform.SetParent(trans, false);
    }

    private void GetWheelMountPoints()
    {
        if (carInfo.carBody == null)
        {
            Debug.LogError("CarBody prefab is not assigned!");
        }
        FLWheel = car.transform.FindChild("FLWheel");
        FRWheel = car.transform.FindChild("FRWheel");
        RLWheel = car.transform.FindChild("RLWheel");
        RRWheel = car.transform.FindChild("RRWheel");
        if (FLWheel == null || FRWheel == null || RLWheel == null || RRWheel == null)
        {
            Debug.LogError("Some of wheel holders cannot be found!");
        }
    }

    private void SetupWheels()
    {
        // Each visual wheel is parented to its mount, so steering turns the mount while spinning
        // turns only the wheel about its own x axis.
        visualWheels[0] = Instantiate(carInfo.wheelPrefab, FLWheel.position, FLWheel.rotation).transform;
        visualWheels[0].transform.parent = FLWheel;
        visualWheels[1] = Instantiate(carInfo.wheelPrefab, RLWheel.position, RLWheel.rotation).transform;
        visualWheels[1].transform.parent = RLWheel;
        visualWheels[2] = Instantiate(carInfo.wheelPrefab, FRWheel.position, FRWheel.rotation).transform;
        visualWheels[2].transform.parent = FRWheel;
        visualWheels[3] = Instantiate(carInfo.wheelPrefab, RRWheel.position, RRWheel.rotation).transform;
        visualWheels[3].transform.parent = RRWheel;
    }

    void Update()
    {
        if (crashed) return;

        if (state == CarState.MoveForward)
        {
            if (Input.GetMouseButtonDown(0) && cornerPassed) // start drifting
            {
                cornerPassed = false;
                // Worked case with steerAngle 30, current +z and next +x: the weight is 0.5.
                // Front-wheel drive keeps +0.5, so the body looks along (1,0,0.5), about 27
                // degrees short of the turn. Other drivetrains use -0.5, so it looks along
                // (1,0,-0.5), about 27 degrees past the turn.
                float steerDirection = carInfo.steerAngle / 60;
                if (carInfo.drivetrain == Drivetrain.FrontWheel)
                {
                    steerDirection = 1 - steerDirection;
                }
                else
                {
                    steerDirection *= -1;
                }
                targetBodyRotation = Quaternion.LookRotation(nextDirection + currDirection * steerDirection, Vector3.up);
                targetFLRotation = Quaternion.LookRotation(nextDirection, trans.up);
                targetFRRotation = Quaternion.LookRotation(-nextDirection, trans.up);
                state = CarState.Drifting;
            }
            MoveForward();
            SpinWheels();
        }
        else if (state == CarState.Drifting)
        {
            if (Input.GetMouseButtonUp(0)) // end drifting
            {
                // The corner trigger has not been left yet, so the track list is unshifted, and
                // index 2 is the turn after the next one. OnTriggerExit later re-reads indices 0
                // and 1 from the shifted list, which gives the same pair.
                currDirection = nextDirection;
                nextDirection = track.GetDirections(2);
                GameManager.instance.cam.RotateCam(currDirection, nextDirection);

                targetBodyRotation = Quaternion.LookRotation(currDirection, Vector3.up);
                // Ending a drift costs 10% of the current speed.
                currentSpeed *= 0.9f;
                state = CarState.MoveForward;
            }
            Drift();
            SpinWheels();
        }
        //rotation
        trans.rotation = Quaternion.RotateTowards(trans.rotation, targetBodyRotation, Time.deltaTime * carRotationSpeed);
        FRWheel.rotation = targetFRRotation;
        FLWheel.rotation = targetFLRotation;
    }

    private void MoveForward()
    {
        currentSpeed += carInfo.acceleration * Time.deltaTime;
        if (currentSpeed >= carInfo.topSpeed)
        {
            currentSpeed = carInfo.topSpeed;
        }
        // World space, so the car moves along the track direction whatever its body rotation is.
        trans.Translate(currDirection * currentSpeed * Time.deltaTime, Space.World);
        if (cornerPassed) GuideCarToTheMiddle();
    }

    private void GuideCarToTheMiddle()
    {
        if (cornerPassed)
        {
            float distance;
            //BOOST
            float boost = 1 + currentSpeed / carInfo.topSpeed;

            // The directions are axis-aligned, so moving along x means correcting z, and the other
            // way round.
            if (Mathf.Abs(currDirection.x) > Mathf.Abs(currDirection.z))
            {
                // The step is a share of the remaining gap, so the car closes in smoothly. For
                // example, 2 units off with dt 0.02 and boost 1.5 moves it 0.06.
                distance = Mathf.Abs(trans.position.z - currentRowStartPos.z);
                trans.position = Vector3.MoveTowards(trans.position,
                    new Vector3(trans.position.x, trans.position.y, currentRowStartPos.z), distance * Time.deltaTime * boost);
            }
            else
            {
                distance = Mathf.Abs(trans.position.x - currentRowStartPos.x);
                trans.position = Vector3.MoveTowards(trans.position,
                    new Vector3(currentRowStartPos.x, trans.position.y, trans.position.z), distance * Time.deltaTime * boost);
            }
        }
    }

    private void Drift()
    {
        // While drifting, the car keeps moving along the old direction while its body rotates, and
        // grip removes speed each second.
        trans.Translate(currDirection * currentSpeed * Time.deltaTime, Space.World);
        currentSpeed -= carInfo.grip * Time.deltaTime;

        if (currentSpeed <= 0)
        {
            currentSpeed = 0;
        }
        else
        {
            // Score is awarded only while speed is above zero. For example, speed 30, grip 5 and
            // dt 0.02 give 30/10*5*0.02 = 0.3.
            GameManager.instance.AddDriftScore(currentSpeed / 10 * carInfo.grip * Time.deltaTime);
        }
    }

    private void SpinWheels()
    {
        if (state == CarState.MoveForward)
        {
            for (int i = 0; i < 2; i++)
            {
                // Wheels spin 180 degrees per second for each unit of speed.
                visualWheels[i].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime, Space.Self);
            }
            for (int i = 2; i < 4; i++)
            {
                visualWheels[i].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime * -1, Space.Self);
            }
        }
        else if (state == CarState.Drifting)
        {
            // While drifting, only driven wheels spin: rear for any drivetrain but FrontWheel,
            // front for any but RearWheel, so any other value spins all four.
            if (carInfo.drivetrain != Drivetrain.FrontWheel)
            {
                visualWheels[1].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime, Space.Self);
                visualWheels[3].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime * -1, Space.Self);
            }
            if (carInfo.drivetrain != Drivetrain.RearWheel)
            {
                visualWheels[0].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime, Space.Self);
                visualWheels[2].Rotate(Vector3.right * currentSpeed * 180 * Time.deltaTime * -1, Space.Self);
            }
        }
    }

    private void CrashCarAt(Vector3 crashPosition)
    {
        crashed = true;
        // The effect goes midway between the contact point and the car, at ground height.
        crashPosition = (crashPosition + trans.position) / 2;
        crashPosition.y = 0;
        currentSpeed = 0;
        GameManager.instance.GameOver();
        GameManager.instance.cam.LookAtThisPos(crashPosition);
        Instantiate(GameManager.instance.crashEffect, crashPosition, Quaternion.identity);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            CrashCarAt(other.contacts[0].point);
        }
    }
    
    /// <summary>
    /// Using exit means the track updates only after the car has fully left the corner trigger.
    /// </summary>
    void OnTriggerExit(Collider other) //corner passed
    {
        if (other.CompareTag("Corner"))
        {
            track.CornerPassed();
            GetDirections();
            currentRowStartPos = track.GetRowStartPosition(1);
            cornerPassed = true;
        }
    }
}
