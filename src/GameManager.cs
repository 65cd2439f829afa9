/*
 * Keeps the drift score and corner count for one run and shows both on UI text. On game over it
 * stops the chase camera, swaps the game window for the game-over window and stores a new best
 * score. Other scripts reach it through the static instance, which stays null until Awake runs, so
 * scores can only be added after that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour 
{

	public static GameManager instance;
	public ChaseCamera cam;
	public GameObject crashEffect;

	//Drift
	public float DriftScore
	{
		get{return driftScore;}
	}

	public void AddDriftScore(float score)
	{
		driftScore += score;

		driftScoreText.text = driftScore.ToString("F0");
	}

	private float driftScore;
	[Header("UI")]
	public Text driftScoreText;
	//corners passed
	public int GetCorners
	{
		get{ return corners; }
	}

	public void CornerPassed()
	{
		corners++;
		cornersPassedText.text = corners.ToString();
	}
	private int corners;
	public Text cornersPassedText;
	// UI for score at game over
	public GameObject gameWindow;
	public GameObject gameOverWindow;
	public Text highscoreText;
	public GameObject newBestText;



	void Awake () {
		instance = this;

		if(cam == null)
			Debug.Log("Please attach ChaseCamera to GameManager");

		if(crashEffect == null)
			Debug.Log("Crash Effect particle is not assigned to GameManager");

		// Adding zero writes the initial "0" into the score text.
		AddDriftScore(0);
		corners = 0;
	}

	public void Restart()
	{
		driftScore = 0f;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void GameOver()
	{
		cam.chase = false;
		cam.Shake(1.0f, 0.6f);
		gameWindow.SetActive(false);
		gameOverWindow.SetActive(true);
		SaveHighscore();

	}

	void SaveHighscore()
	{
		float highscore = PlayerPrefs.GetFloat("DriftScore");

		// Corners are saved only when the score is beaten, so the stored count belongs to the best
		// run.
		if(driftScore > highscore)
		{
			PlayerPrefs.SetFloat("DriftScore", driftScore);
			PlayerPrefs.SetInt("CornersPassed", corners);
			newBestText.SetActive(true);
		}

		highscoreText.text = driftScore.ToString("F0");
	}

	public void ExitToMainMenu()
	{
		SceneManager.LoadScene(0);	//main menu is always first scene in the build
	}
}
