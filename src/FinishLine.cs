/*
 * Finish-line trigger that ranks the player by counting the enemy cars that crossed before them.
 * On the player's first entry it shows the rank with an ordinal suffix, raises the unlocked level
 * in PlayerPrefs for the current mode, and sets GameOver. Enemy crossings before the player raise
 * playerRaceRank and stop that car one second later.
 */
using UnityEngine;
using System.Collections;

public class FinishLine : MonoBehaviour {

    void OnTriggerEnter(Collider coll)
    {
        // isPlayerFirst becomes true here, so this block runs once and later enemies are no longer
        // counted. For example, two earlier enemies give rank 3, shown as "3rd".
        if (coll.gameObject.tag == "Player" && GameManagerDriftStar.instance.isPlayerFirst == false)
        {
            GameManagerDriftStar.instance.isPlayerFirst = true;
            GameManagerDriftStar.instance.playerRaceRank = GameManagerDriftStar.instance.playerRaceRank + 1;

            string suffix = string.Empty;
            // Only ranks 1 to 3 get their own suffix; every other rank uses "th".
            if (GameManagerDriftStar.instance.playerRaceRank == 1)
            {

                suffix = "st";

            }
            else if (GameManagerDriftStar.instance.playerRaceRank == 2)
            {

                suffix = "nd";


            }
            else if (GameManagerDriftStar.instance.playerRaceRank == 3)
            {

                suffix = "rd";

            }
            else
            {

                suffix = "th";

            }

            GameManagerDriftStar.instance.playerFinished.text = "You Finished " + GameManagerDriftStar.instance.playerRaceRank + suffix + " !!!";


            // Race mode unlocks the next level only on a first-place finish of the highest unlocked
            // level, so replaying older levels does not skip ahead.
            if (GameManagerDriftStar.instance.playerRaceRank == 1 && PlayerPrefs.GetString("GamePlay")=="Race")
            {

                if (PlayerPrefs.GetInt("UnlockedLevelRace") == PlayerPrefs.GetInt("Level"))
                {
                    PlayerPrefs.SetInt("UnlockedLevelRace", (PlayerPrefs.GetInt("UnlockedLevelRace") + 1));
                }

            }
            else if (PlayerPrefs.GetString("GamePlay") == "Drift")
            {
                GameManagerDriftStar.instance.playerFinished.text = "Finished!!!";
                if (PlayerPrefs.GetInt("UnlockedLevelDrift") == PlayerPrefs.GetInt("Level"))
                {
                    PlayerPrefs.SetInt("UnlockedLevelDrift", (PlayerPrefs.GetInt("UnlockedLevelDrift") + 1));
                }
            }

            GameManagerDriftStar.instance.GameOver = true;

        }



        if (coll.gameObject.tag == "Enemy" && GameManagerDriftStar.instance.isPlayerFirst == false)
        {

            GameManagerDriftStar.instance.playerRaceRank = GameManagerDriftStar.instance.playerRaceRank + 1;

            StartCoroutine(Wait(coll.gameObject));
        }

    }

    /// <summary>
    /// WaitForSeconds uses scaled time. GetComponentInParent finds the controllers even when the
    /// tagged collider sits on a child object.
    /// </summary>
    IEnumerator Wait(GameObject enemy)
    {
        yield return new WaitForSeconds(1.0f);

        enemy.GetComponentInParent<RCC_AICarController>().enabled = false;

        enemy.GetComponentInParent<RCC_CarControllerV3>().canControl = false;
    }

}
