/*
 * Runs the vehicle-selection screen, showing one car and its specs at a time from parallel arrays
 * indexed by vehicleIndex. Ownership of each car is kept in PlayerPrefs as "car"+index = 1, and
 * the first car is marked owned whenever the screen is enabled. Buying deducts the price from
 * "TotalEarning" and marks the car owned. Next stores the chosen car as index+1 under
 * "SlectedVehicle" and moves to the level screen, Back returns to the menu, and both wait 1.5
 * seconds behind the Loading overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VehicleScript : MonoBehaviour
{

    public GameObject Menu, Vehicle, Vehicle_Script, Level, Loading;
    public GameObject[] Arrows;
    public GameObject[] Cars;
    public GameObject[] specs;
    public int[] prices;
    int vehicleIndex;
    public Text Earning, Cash, levelEar, levelCash;
    public GameObject lockedImage;
    public GameObject BuyPannel, Unlock, buyButton;

    /// <summary>
    /// Each enable resets SlectedVehicle to 1 and the view to car 0, with Arrows[0] shown and
    /// Arrows[1] hidden, as LeftButtonFun leaves them at index 0. Cash and levelCash are not
    /// refreshed until an arrow is pressed.
    /// </summary>
    void OnEnable()
    {
        PlayerPrefs.SetInt("SlectedVehicle", 1);
        Arrows[1].SetActive(false);
        Arrows[0].SetActive(true);
        Deactivateall();
        Earning.text = PlayerPrefs.GetInt("TotalEarning").ToString() + "$";
        levelEar.text = PlayerPrefs.GetInt("TotalEarning").ToString() + "$";
        vehicleIndex = 0;
        specs[vehicleIndex].SetActive(true);
        Cars[vehicleIndex].SetActive(true);
        PlayerPrefs.SetInt("car" + vehicleIndex, 1);
        CheckLocks();
    }

    void Deactivateall()
    {
        // Loops over Cars.Length, so specs must have at least as many entries as Cars.
        for (int i = 0; i < Cars.Length; i++)
        {
            Cars[i].SetActive(false);
            specs[i].SetActive(false);
        }
    }
    public void LeftButtonFun()
    {
        Deactivateall();
        if (vehicleIndex > 0)
        {
            vehicleIndex = vehicleIndex - 1;
        }
        Cars[vehicleIndex].SetActive(true);
        specs[vehicleIndex].SetActive(true);

        CheckLocks();
        Cash.text = prices[vehicleIndex].ToString() + "$";
        levelCash.text = prices[vehicleIndex].ToString() + "$";
        if (vehicleIndex == 0)
        {
            Arrows[0].SetActive(true);
            Arrows[1].SetActive(false);
        }
        else
        {
            Arrows[0].SetActive(true);
            Arrows[1].SetActive(true);
        }
    }
    public void RightButtonFun()
    {
        Deactivateall();
        // The index is capped at 5, so Cars, specs and prices need at least six entries; pressing
        // right at 5 just redisplays car 5.
        if (vehicleIndex < 5)
        {
            vehicleIndex = vehicleIndex + 1;
        }
        Cars[vehicleIndex].SetActive(true);
        specs[vehicleIndex].SetActive(true);
        CheckLocks();

        Cash.text = prices[vehicleIndex].ToString() + "$";
        levelCash.text = prices[vehicleIndex].ToString() + "$";
        if (vehicleIndex == 5)
        {
            Arrows[1].SetActive(true);
            Arrows[0].SetActive(false);
        }
        else
        {
            Arrows[1].SetActive(true);
            Arrows[0].SetActive(true);
        }
    }

    void CheckLocks()
    {
        if (PlayerPrefs.GetInt("car" + vehicleIndex) == 0)
        {
            buyButton.SetActive(true);
            lockedImage.SetActive(true);
        }
        else
        {
            lockedImage.SetActive(false);
            buyButton.SetActive(false);
        }
    }

    public void Next()
    {
        if (PlayerPrefs.GetInt("car" + vehicleIndex) == 1)
        {
            // Stored one-based, so car index 2 is saved as 3.
            PlayerPrefs.SetInt("SlectedVehicle", vehicleIndex + 1);
            Deactivateall();
            Loading.SetActive(true);
            StartCoroutine(NextWait());
        }
        else
        {
            Unlock.SetActive(true);
        }
    }
    public void NO()
    {
        Unlock.SetActive(false);
    }
    /// <summary>
    /// Confirms the purchase prompt opened by Next; the prompt closes whether or not the purchase
    /// succeeds.
    /// </summary>
    public void Yes()
    {
		BuyButton();
		Unlock.SetActive(false);
    }
    public void BuyButton()
    {
        // Buying needs the car unowned and enough earnings: with 1200 and a price of 1000, 200
        // remains, while with 900 the insufficient-funds panel opens instead. An already owned car
        // also falls to the else branch.
        if (PlayerPrefs.GetInt("car" + vehicleIndex) == 0 && PlayerPrefs.GetInt("TotalEarning") >= prices[vehicleIndex])
        {
            PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") - prices[vehicleIndex]);
            PlayerPrefs.SetInt("car" + vehicleIndex, 1);
            Earning.text = PlayerPrefs.GetInt("TotalEarning").ToString() + "$";
            levelEar.text = PlayerPrefs.GetInt("TotalEarning").ToString() + "$";
            buyButton.SetActive(false);
            lockedImage.SetActive(false);
        }
        else
        {
            lockedImage.SetActive(true);

            BuyPannel.SetActive(true);
        }
    }

    public void Back()
    {
        Deactivateall();
        Loading.SetActive(true);
        StartCoroutine(BackWait());
    }
    public void OK()
    {
        BuyPannel.SetActive(false);
    }

    IEnumerator BackWait()
    {
        yield return new WaitForSeconds(1.5f);
        Menu.SetActive(true);
        Vehicle.SetActive(false);
        Loading.SetActive(false);
        Vehicle_Script.SetActive(false);
        StopCoroutine(BackWait());
    }

    IEnumerator NextWait()
    {
        yield return new WaitForSeconds(1.5f);
        Level.SetActive(true);
        Vehicle.SetActive(false);
        Loading.SetActive(false);
        Vehicle_Script.SetActive(false);
        StopCoroutine(NextWait());
    }
}
