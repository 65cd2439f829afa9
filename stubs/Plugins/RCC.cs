// Stand-in for the vehicle physics package (the RCC_* classes), which is outside code: only the
// members the game's scripts use. Nothing is simulated; the example reports when the car drifts.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public AudioSource engineSoundOn;
    public AudioSource NOSSound;
    public float steerAngle = 40f;
    public float highspeedsteerAngle = 15f;
    public bool driftingNow;
}

public class RCC_AICarController : MonoBehaviour { }

public class RCC_Settings
{
    public static RCC_Settings instance = new RCC_Settings();
    public BehaviorType behaviorType;

    public enum BehaviorType { Racing, Drift }
}
