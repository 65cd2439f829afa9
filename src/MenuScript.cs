/*
 * Handles the main menu. It starts the background music if it isn't already playing, opens the
 * settings, rating, store and exit dialogs, and stores sound and control choices in PlayerPrefs.
 * Play shows an interstitial and the Loading overlay, then after 1.5 seconds swaps the menu for
 * the vehicle screen.
 */
using UnityEngine;
using System.Collections;

public class MenuScript : MonoBehaviour
{

    public GameObject Menu, Vehicle_Script, Vehicle, Loading, Sett, Soundon, Soundoff, bmove, Steer;
    public AudioSource audio;
    public GameObject exitDialogue;
    void Awake()
    {
        // Runs in Awake so the banner request goes out before Start.
        AdsController.instance.ShowBannerTR();
    }
    void Start()
    {

        if (!audio.isPlaying)
        {
            audio.Play();
        }
    }
    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.realdriftcar.racing");
    }
    public void Setting()
    {
        Sett.SetActive(true);
    }
    public void MoreApps()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000&hl=en");
    }
    public void TurnSoundon()
    {
        PlayerPrefs.SetInt("Sound", 1);
        AudioListener.volume = 0;
        Soundoff.SetActive(true);
        Soundon.SetActive(false);
    }
    public void TurnSoundOff()
    {
        PlayerPrefs.SetInt("Sound", 0);
        AudioListener.volume = 1;
        Soundoff.SetActive(false);
        Soundon.SetActive(true);
    }

    public void ButtonMove()
    {
        // Control 2 selects button movement and 1 selects steering; the matching indicator is
        // shown and the other is hidden.
        PlayerPrefs.SetInt("Control", 2);
        bmove.SetActive(true);
        Steer.SetActive(false);
    }
    public void Steering()
    {
        PlayerPrefs.SetInt("Control", 1);
        Steer.SetActive(true);
        bmove.SetActive(false);
    }

    public void ExitDialogue()
    {
        exitDialogue.SetActive(true);
    }
    public void Exit()
    {
        Application.Quit();
    }
    public void NotExit()
    {
        exitDialogue.SetActive(false);
    }
    public void Play()
    {
        Loading.SetActive(true);
        StartCoroutine(LetsPlay());        
    }

    void Update()
    {

        // Escape, which is also the Android back button in Unity, opens the exit confirmation
        // instead of quitting directly.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            exitDialogue.SetActive(true);
        }
    }

    IEnumerator LetsPlay()
    {
        // The interstitial is requested before the delay, so it can appear while the Loading
        // overlay is showing.
        AdmobScript.instance.ShowInterstital();

        yield return new WaitForSeconds(1.5f);
        Vehicle.SetActive(true);
        Vehicle_Script.SetActive(true);
        Menu.SetActive(false);
        Loading.SetActive(false);
        StopCoroutine(LetsPlay());
    }
    public void ButtonClick(AudioSource b_audio)
    {
        b_audio.Play();
    }
}
