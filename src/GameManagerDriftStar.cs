/*
 * Runs one level in "Drift" or "Race" mode, as read from PlayerPrefs "GamePlay". Start activates
 * the level and car chosen by "Level" and "SlectedVehicle", tunes car physics and steering, and
 * starts a three-second countdown during which control is held off. Once hasStarted is set, Drift
 * counts down from the level's time limit and Race counts elapsed seconds. When GameOver is set or
 * the Drift clock reaches zero, the result and time go to PlayerPrefs, time slows to half speed,
 * and the "GameOver" scene loads. The pause, resume, menu and restart handlers switch timeScale,
 * audio and panels.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManagerDriftStar : MonoBehaviour
{


    public Camera cameraAudio;

    public Text timeBeforeGameStartText;

    public Text playerFinished;
    /// <summary>
    /// FinishLine raises this once for each enemy that crosses before the player and once for the
    /// player.
    /// </summary>
    public int playerRaceRank;
    public bool isPlayerFirst;

    //Camera
    public GameObject rccCamera;
    public GameObject gameOverCameraTransform;
    public GameObject[] gameOverCameraPoints;
    //Car
    public GameObject[] lvlEnemyCars;
    //Canvas
    public GameObject rccCanvas;
    public GameObject gameOverPanel;

    public Text timeText;

    public AudioSource audio;
    //SpawnPoints
    public GameObject[] spawnpoints;

    //Characters
    public GameObject[] playerCarRace;
    public GameObject[] playerCarDrift;

    //Levels
    public GameObject[] levelsRace;
    public GameObject[] levelsDrift;

    /// <summary>
    /// FinishLine sets this; both gameplay methods read it each frame.
    /// </summary>
    public bool GameOver;

    public bool isNos;

    public GameObject pausepannel;

    public GameObject Loading;
    /// <summary>
    /// Set in Awake so other scripts can reach this manager through the static field.
    /// </summary>
    public static GameManagerDriftStar instance;

    private float time;
    /// <summary>
    /// completeTime is the level's limit in seconds. In Drift, finishTime is the seconds left; in
    /// Race, it only gates the clock.
    /// </summary>
    private int completeTime;
    private int finishTime;

    private int levelNum;
    public GameObject selectedcar;
    private int cameraIndex;
    private float[] cameraCarDistance;

    //check if game has started
    private bool hasStarted;
    private float hasStartedTime;
    private int tempTime;
    /// <summary>
    /// Indexed by level number minus one.
    /// </summary>
    public int[] levelTime;

    void Awake()
    {

        AdmobScript.instance.HideBannerView();
        
        instance = this;

    }

    void Start()
    {

        StartInitializer();

    }

    void Update()
    {

        if (PlayerPrefs.GetString("GamePlay") == "Drift")
        {
            if (hasStarted)
            {

                GamePlayDrift();

            }

        }
        else if (PlayerPrefs.GetString("GamePlay") == "Race")
        {


            if (hasStarted)
            {

                GamePlayRace();

            }
        }





        //Game Start
        if (hasStarted == false)
        {

            hasStartedTime += Time.deltaTime;

            // hasStartedTime from 0 to 0.99 shows 3, and from 1 to 1.99 shows 2; Wait_Before_Start
            // ends the countdown after 3 seconds.
            tempTime = 3 - (int)hasStartedTime;
            timeBeforeGameStartText.text = tempTime.ToString();

            // canControl is forced false on each countdown frame and true on each frame after the
            // start.
            selectedcar.GetComponent<RCC_CarControllerV3>().canControl = false;
        }

        if (hasStarted == true)
        {

            selectedcar.GetComponent<RCC_CarControllerV3>().canControl = true;

        }

    }


    public void GamePlayDrift()
    {//check game over
        if (!GameOver)
        {
            // Once finishTime reaches 0 the clock stops. For example, a limit of 60 with time 12.7
            // gives 48, shown as "48 secs".
            if ( finishTime != 0)
            {

                time += Time.deltaTime;


                finishTime = completeTime - (int)time;

                timeText.text = finishTime.ToString() + " secs";

            }
        }

        if (GameOver == true)
        {
            //game over panel, rcc UI setting
            gameOverPanel.SetActive(true);

            rccCanvas.SetActive(false);
            FindNearestCameraPointGameOver();

            // Finishing with time left counts as complete; a clock at zero goes to LevelFailed
            // below.
            if (finishTime != 0)
            {
                LevelComplete();

            }
        }
        if (finishTime == 0)
        {

            LevelFailed();

        }


    }

    public void GamePlayRace()
    {//player not finished
        if (!GameOver && finishTime>0)
        {
        
            time += Time.deltaTime;

            timeText.text = ((int)time).ToString()+" secs";
        
        }
        //game over
        if (GameOver == true)
        {
            //game over panel, rcc UI setting
            gameOverPanel.SetActive(true);

            rccCanvas.SetActive(false);
            FindNearestCameraPointGameOver();
            
            LevelComplete();
            
        }
    }


    /// <summary>
    /// Picks the nearest of the first three camera points, so at least three are needed. The
    /// comparisons are strict: with a tie such as distances 5, 5, 9, cameraIndex keeps its last
    /// value, which is 0 at first.
    /// </summary>
    void FindNearestCameraPointGameOver()
    {

        // If the game-over camera is inactive, no distances are measured and the last index is
        // reused.
        if (gameOverCameraTransform.activeInHierarchy)
        {

            for (int i = 0; i < gameOverCameraPoints.Length; i++)
            {

                cameraCarDistance[i] = Vector3.Distance(selectedcar.transform.position, gameOverCameraPoints[i].transform.position);

            }

            if (cameraCarDistance[0] < cameraCarDistance[1] && cameraCarDistance[0] < cameraCarDistance[2])
            {

                cameraIndex = 0;

            }
            else if (cameraCarDistance[1] < cameraCarDistance[0] && cameraCarDistance[1] < cameraCarDistance[2])
            {

                cameraIndex = 1;

            }
            else if (cameraCarDistance[2] < cameraCarDistance[0] && cameraCarDistance[2] < cameraCarDistance[1])
            {

                cameraIndex = 2;
            }
        }


        gameOverCameraTransform.transform.position = gameOverCameraPoints[cameraIndex].transform.position;


        gameOverCameraTransform.GetComponent<Camera>().transform.LookAt(selectedcar.transform.position);



    }

    public void LevelComplete()
    {

        // Half speed also stretches the 3-second WaitForSeconds in Complete to about 6 real
        // seconds.
        Time.timeScale = 0.5f;
        PlayerPrefs.SetString("GameOver", "Completed");
        // Race stores elapsed seconds here, while LevelFailed stores finishTime, which is 0 at
        // that point.
        PlayerPrefs.SetInt("Time", (int)time);

        StartCoroutine(Complete());


    }

    public void LevelFailed()
    {//time is down

        Time.timeScale = 0.5f;
        PlayerPrefs.SetString("GameOver", "TimeUp");
        PlayerPrefs.SetInt("Time", finishTime);

        StartCoroutine(Complete());


    }

    IEnumerator Complete()
    {


        yield return new WaitForSeconds(3);


        // The slow motion ends with the level, so the next scenes run at normal speed.
        Time.timeScale = 1;
        SceneManager.LoadScene("GameOver");
    }

    public void Pause_Fun()
    {


        pausepannel.SetActive(true);
        cameraAudio.GetComponent<AudioListener>().enabled = false;



        for (int i = 0; i < lvlEnemyCars.Length; i++)
        {

            if (lvlEnemyCars[i].activeInHierarchy)
            {

                lvlEnemyCars[i].GetComponent<RCC_CarControllerV3>().engineSoundOn.Pause();

            }

        }




        // With timeScale this small, the game nearly stops without reaching zero, and scaled-time
        // waits barely advance.
        Time.timeScale = 0.0003f;

        UnityAdsHelper.ShowAd();
    }

    public void Menu_Fun()
    {
        AdmobScript.instance.ShowInterstital();


        // timeScale is reset first, because MenuWait's scaled 1.5 seconds would hardly pass at the
        // paused value.
        Time.timeScale = 1;
        Loading.SetActive(true);
        StartCoroutine(MenuWait());

    }

    IEnumerator MenuWait()
    {
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Menu");

    }


    public void Resume_Fun()
    {

        pausepannel.SetActive(false);
        cameraAudio.GetComponent<AudioListener>().enabled = true;



        for (int i = 0; i < lvlEnemyCars.Length; i++)
        {

            if (lvlEnemyCars[i].activeInHierarchy)
            {

                lvlEnemyCars[i].GetComponent<RCC_CarControllerV3>().engineSoundOn.Play();

            }

        }

        Time.timeScale = 1f;

    }


    public void Restart_Fun()
    {
        AdmobScript.instance.ShowInterstital();


        Time.timeScale = 1;

        pausepannel.SetActive(false);
        Loading.SetActive(true);

        gameOverPanel.SetActive(true);

        rccCanvas.SetActive(true);


        StartCoroutine(wait());

    }


    IEnumerator wait()
    {
        yield return new WaitForSeconds(2.0f);

        // The "GamePlay" scene reloads after 2 scaled seconds.
        SceneManager.LoadScene("GamePlay");

    }

    void StartInitializer()
    {
        AdsController.instance.ShowBannerTC();
        // The scene may open after a pause, which leaves timeScale below 1.
        if (Time.timeScale < 1)
        {
            Time.timeScale = 1;
        }

        isPlayerFirst = false;

        levelNum = PlayerPrefs.GetInt("Level");



        // This must be sized before FindNearestCameraPointGameOver writes into it.
        cameraCarDistance = new float[gameOverCameraPoints.Length];

        // Sets selectedcar and the active level, which the lines after it and Update depend on.
        CheckGamePlayGenre();

        if (!audio.isPlaying)
        {


            audio.Play();
        }


        // PlayerPrefs levels start at 1 and the arrays start at 0, so level 1 uses index 0.
        SetLevelTimes(levelNum - 1);
        PlayerPrefs.SetInt("LevelCash", 0);
        StartCoroutine(Wait_Before_Start());
    }



    void SelectedCarRace()
    {
        int selectedVehicle = PlayerPrefs.GetInt("SlectedVehicle");

        // The stored vehicle number starts at 1. A missing key reads as 0, giving index -1, which
        // throws.
        selectedcar = playerCarRace[selectedVehicle - 1];
        selectedcar.SetActive(true);

        // Both modes share spawnpoints, indexed by level.
        selectedcar.transform.position = spawnpoints[PlayerPrefs.GetInt("Level") - 1].transform.position;
        selectedcar.transform.rotation = spawnpoints[PlayerPrefs.GetInt("Level") - 1].transform.rotation;


    }

    void SelectedCarDrift()
    {
        int selectedVehicle = PlayerPrefs.GetInt("SlectedVehicle");

        selectedcar = playerCarDrift[selectedVehicle - 1];
        selectedcar.SetActive(true);

        selectedcar.transform.position = spawnpoints[PlayerPrefs.GetInt("Level") - 1].transform.position;
        selectedcar.transform.rotation = spawnpoints[PlayerPrefs.GetInt("Level") - 1].transform.rotation;

    }

    void SetLevelsRace(int levelNum)
    {
        //Disable All Levels
        for (int i = 0; i < levelsRace.Length; i++)
        {

            levelsRace[i].SetActive(false);

        }

        // Only the selected level stays active.
        levelsRace[levelNum].SetActive(true);

    }

    void SetLevelsDrift(int levelNum)
    {
        //Disable All Levels
        for (int i = 0; i < levelsDrift.Length; i++)
        {

            levelsDrift[i].SetActive(false);

        }

        levelsDrift[levelNum].SetActive(true);

    }

    void SetLevelTimes(int levelNum)
    {
        for (int i = 0; i < levelTime.Length; i++)
        {
            
            // Each pass assigns the same entry, so the result is the same as one assignment. An
            // empty levelTime leaves both values at 0, which makes Drift fail on its first started
            // frame.
            completeTime = levelTime[levelNum];

            finishTime = completeTime;

        }

    }


    // common button click sound
    public void ButtonClick(AudioSource b_audio)
    {

        b_audio.Play();
    }

    public void IS_NOS()
    {

        isNos = true;

    }

    IEnumerator Wait_Before_Start()
    {

        yield return new WaitForSeconds(3);

        // Race mode turned the player controller and enemy AI off in CheckGamePlayGenre; this
        // turns them back on when the countdown ends.
        selectedcar.GetComponent<RCC_CarControllerV3>().enabled = true;

        for (int i = 0; i < lvlEnemyCars.Length; i++)
        {

            lvlEnemyCars[i].GetComponent<RCC_AICarController>().enabled = true;

        }


        hasStarted = true;

        timeBeforeGameStartText.gameObject.SetActive(false);

        StopCoroutine(Wait_Before_Start());


    }

    void CheckGamePlayGenre()
    {


        if (PlayerPrefs.GetString("GamePlay") == "Drift")
        {


            SetLevelsDrift(levelNum - 1);
            SelectedCarDrift();
            RCC_Settings.instance.behaviorType = RCC_Settings.BehaviorType.Drift;



            // Drift mode uses a 1000 mass body with no linear or angular drag.
            selectedcar.GetComponent<Rigidbody>().mass = 1000;
            selectedcar.GetComponent<Rigidbody>().drag = 0;
            selectedcar.GetComponent<Rigidbody>().angularDrag = 0;
        }
        else if (PlayerPrefs.GetString("GamePlay") == "Race")
        {

            SelectedCarRace();
            SetLevelsRace(levelNum - 1);
            RCC_Settings.instance.behaviorType = RCC_Settings.BehaviorType.Racing;
            selectedcar.GetComponent<RCC_CarControllerV3>().steerAngle = 35.0f;
            selectedcar.GetComponent<RCC_CarControllerV3>().highspeedsteerAngle = 25.0f;
            // The player's controller stays off until Wait_Before_Start turns it back on.
            selectedcar.GetComponent<RCC_CarControllerV3>().enabled = false;


            for (int i = 0; i < lvlEnemyCars.Length; i++)
            {

                lvlEnemyCars[i].GetComponent<RCC_CarControllerV3>().steerAngle = 40.0f;
                lvlEnemyCars[i].GetComponent<RCC_CarControllerV3>().highspeedsteerAngle = 25.0f;
                lvlEnemyCars[i].GetComponent<RCC_AICarController>().enabled = false;


            }
        }


    }
}
