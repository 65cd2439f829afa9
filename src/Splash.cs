/*
 * Forces landscape-left orientation on start, then loads the Menu scene after five seconds.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        StartCoroutine(splash());
    }
    IEnumerator splash()
    {
        yield return new WaitForSeconds(5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        StopCoroutine(splash());
    }
}
