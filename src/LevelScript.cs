/*
 * Drives the level-select screen. On start it reads how many race and drift levels are unlocked
 * from PlayerPrefs, enables that many buttons in each list and shows the mode choice. Choosing a
 * mode stores it under "GamePlay" and swaps to that mode's level panel. Picking a level stores
 * "Level" and loads the GamePlay scene after two seconds, while BackToVehicle hands control back
 * to the vehicle screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelScript : MonoBehaviour
{

    public GameObject Vehicle, Vehicle_Script, Level;
    public GameObject Loading;
    public Button race, drift;
    public GameObject panelRace, panelDrift;
    public Button[] levelButton;
    public Button[] driftLevelButton;
    public GameObject backToVehicle, backToLevel;

    int unlockLevelNumRace, unlockLevelNumDrift;
    void Start()
    {
       backToVehicle.SetActive(true);
       backToLevel.SetActive(false);


        // An unset key reads as 0, so a first launch stores 1 and the first race level is always
        // unlocked.
        if (PlayerPrefs.GetInt("UnlockedLevelRace") == 0)
        {
            PlayerPrefs.SetInt("UnlockedLevelRace", 1);
            unlockLevelNumRace = PlayerPrefs.GetInt("UnlockedLevelRace");
        }
        else
        { 
            unlockLevelNumRace = PlayerPrefs.GetInt("UnlockedLevelRace");
        }


        if (PlayerPrefs.GetInt("UnlockedLevelDrift") == 0)
        {
            PlayerPrefs.SetInt("UnlockedLevelDrift", 1);
            unlockLevelNumDrift = PlayerPrefs.GetInt("UnlockedLevelDrift");
        }
        else
        {
            unlockLevelNumDrift = PlayerPrefs.GetInt("UnlockedLevelDrift");
        }

        unlockLevelsRace(unlockLevelNumRace);
        unlockLevelsDrift(unlockLevelNumDrift);
        setLevelDefault();
    }

    public void LoadLevel(int level)
    {
        Loading.SetActive(true);

        PlayerPrefs.SetInt("Level", level);
        StartCoroutine(waitforLevel());
    }



    IEnumerator waitforLevel()
    {
        yield return new WaitForSeconds(2);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
    }

    void setLevelDefault()
    {
        BackToLevel();
    }


    //For Race
    void unlockLevelsRace(int num)
    {
        // Buttons 0 to num-1 are enabled, so num must not exceed levelButton.Length.
        for(int i = 0; i < num; i++)
        {
            levelButton[i].transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
            levelButton[i].GetComponent<Button>().interactable = true;

        }
    }



    //for Drift
    void unlockLevelsDrift(int num)
    {
        for (int i = 0; i < num; i++)
        {
            driftLevelButton[i].transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
            driftLevelButton[i].GetComponent<Button>().interactable = true;

        }
    }



    /// <summary>
    /// Restores the mode choice: both level panels are hidden, the race and drift buttons are
    /// shown, and the back button leads to the vehicle screen.
    /// </summary>
    public void BackToLevel()
    {
        panelRace.SetActive(false);
        panelDrift.SetActive(false);

      race.gameObject.SetActive(true);
        drift.gameObject.SetActive(true);

        backToVehicle.SetActive(true);
        backToLevel.SetActive(false);
    }


    public void BackToVehicle()
    {
        Loading.SetActive(true);
        StartCoroutine(WaitForBack());
    }
    /// <summary>
    /// Waits 1.5 seconds behind the Loading overlay, then shows the vehicle objects and hides this
    /// level screen and the overlay.
    /// </summary>
    IEnumerator WaitForBack()
    {
        yield return new WaitForSeconds(1.5f);
        Vehicle.SetActive(true);
        Vehicle_Script.SetActive(true);

        Level.SetActive(false);
        Loading.SetActive(false);

        StopCoroutine(WaitForBack());
    }

    public void Select_Drift_or_Race(string name)
    {
        AdmobScript.instance.ShowInterstital();
     
        PlayerPrefs.SetString("GamePlay", name);
        // Any name other than Race or Drift still stores the mode and hides the mode buttons, but
        // opens neither panel.
        if (name == "Race")
        {
            panelRace.SetActive(true);
            panelDrift.SetActive(false); 
        }
        else if (name == "Drift")
        {
            panelRace.SetActive(false);
            panelDrift.SetActive(true);
        }
        backToLevel.SetActive(true);
        backToVehicle.SetActive(false);
        race.gameObject.SetActive(false);
        drift.gameObject.SetActive(false);
    }
}
