using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class PlayerCar : MonoBehaviour
{
    public RCC_CarControllerV3 rcc;

    public GameObject coin;

    public AudioSource coinSound;
    //For DriftTime
    public Text driftText;

    public Image filledImage;

    public GameObject nOS;

    //For drifting points calculation
    private int driftNumbers;

    //Getting time
    private float time;

    //Set while Wait runs for the current boost
    private bool nosWaiting;

    // Use this for initialization
    void Start()
    {
        filledImage.fillAmount = 0;
    }

    void Update()
    {

        // One point is added per frame while drifting, so the score depends on frame rate: 60 fps
        // for 2 seconds gives 120.
        if (rcc.driftingNow)
        {
            time = 0;
            driftNumbers = driftNumbers + 1;
            // Written every frame so the last chain's total is what GameOverScript reads.
            PlayerPrefs.SetInt("DriftingPoints", driftNumbers);
            driftText.text = driftNumbers.ToString();
            filledImage.fillAmount = filledImage.fillAmount + 1f * Time.deltaTime;
            // fillAmount is clamped to 1, so after about one second of drifting this holds and the
            // image spins 10 degrees per frame.
            if (filledImage.fillAmount == 1)
            {
                filledImage.transform.Rotate(0, 0, -10);
            }
        }
        else if (!rcc.driftingNow)
        {
            //time getting increased
            time = time + Time.deltaTime;

            filledImage.fillAmount = 0;
            driftText.text = string.Empty;

            filledImage.transform.rotation = Quaternion.identity;

            // Breaks shorter than 0.5 seconds keep the chain and its points.
            if (time > 0.5f)
            {
                //reseting the driftNumbers
                driftNumbers = 0;
            }
        }
        
        if (GameManagerDriftStar.instance.isNos && !nosWaiting)
        {
            // Wait clears isNos and turns the boost off 5 seconds later; one runs per boost.
            nosWaiting = true;
            StartCoroutine(Wait());
        }
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5f);
        nOS.SetActive(false);
        rcc.NOSSound.Stop();
        GameManagerDriftStar.instance.isNos = false;
        nosWaiting = false;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.tag == "Boost")
        {
            nOS.SetActive(true);
        }
    }
}
