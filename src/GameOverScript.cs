/*
 * Runs once when the game-over scene starts. It shows an ad picked at random, then reads the
 * result stored in PlayerPrefs under "GameOver" and opens one of three panels, filling in the
 * earnings and time labels. A completed run adds a reward to the stored "TotalEarning" before that
 * total is shown. The menu, restart and next buttons each show an interstitial, turn on the
 * Loading overlay and start a coroutine that loads a scene after a short delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameOverScript : MonoBehaviour
{

    public GameObject[] Pannels;
    public GameObject Loading;
    public Text earning, time;
    // Use this for initialization
    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1 and picks
        // each ad provider about half the time.
        switch (Random.Range(0, 2))
        {
            case 0:
                UnityAdsHelper.ShowAd();
                break;
            case 1:
                AdmobScript.instance.ShowInterstital();
                break;
        }
        
        if (PlayerPrefs.GetString("GameOver") == "Completed")
        {
            // A completed Drift run is credited twice: 500 here, then 500 plus DriftingPoints
            // below. For example, a total of 1000 with 120 drift points becomes 1500, then
            // 1500+500+120 = 2120.
            PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + 500);

            if (PlayerPrefs.GetString("GamePlay") == "Drift")
            {
                PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + 500+PlayerPrefs.GetInt("DriftingPoints"));

            }
            earning.text = PlayerPrefs.GetInt("TotalEarning").ToString();
            time.text = PlayerPrefs.GetInt("Time").ToString() + " secs";
            Pannels[0].SetActive(true);
        }
        else
        {
            if (PlayerPrefs.GetString("GameOver") == "TimeUp")
            {
                Pannels[1].SetActive(true);
                earning.text = "0";
                Debug.Log(PlayerPrefs.GetInt("Time"));
                time.text = PlayerPrefs.GetInt("Time").ToString() + " secs";
            }
            else
            {
                // Any other GameOver value, including an unset key, lands on the third panel.
                Pannels[2].SetActive(true);
                earning.text = PlayerPrefs.GetInt("TotalEarning").ToString();
                time.text = PlayerPrefs.GetInt("Time").ToString() + " secs";
                Debug.Log(PlayerPrefs.GetInt("Time"));
            }
        }
    }


    public void Main_Menu()
    {
        AdmobScript.instance.ShowInterstital();

        Loading.SetActive(true);
        StartCoroutine(Menu());
    }

    public void Restart()
    {
        Loading.SetActive(true);

        AdmobScript.instance.ShowInterstital();

        StartCoroutine(RestartWait());
    }
    public void Next()
    {

        Loading.SetActive(true);

        AdmobScript.instance.ShowInterstital();

        StartCoroutine(Next_Btn());
    }
    IEnumerator Next_Btn()
    {
        yield return new WaitForSeconds(2f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
    }
    IEnumerator Menu()
    {
        yield return new WaitForSeconds(1.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        StopCoroutine(Menu());


    }

    IEnumerator RestartWait()
    {
        yield return new WaitForSeconds(2f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
        StopCoroutine(RestartWait());
    }
    public void ButtonClick(AudioSource b_audio)
    {
        b_audio.Play();
    }
}
