using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

	private int currentCar;
	private int lastCar;

	public string sceneName = "DriftStage";
	public string carsDataFolder = "CarsData/";

	private List<CarInfo> cars = new List<CarInfo>();
	private List<GameObject> carModels = new List<GameObject>();

	[Header("UI Stuff")]
	public GameObject fwdIcon;
	public GameObject rwdIcon;
	public Slider topSpeedSlider;
	public Slider accelSlider;
	public Slider gripSlider;
	public Text highscoreText;

	void Awake()
	{
		ShowBestScore();
		LoadAllCars();

		//if cars data have not been loaded, forget the rest
		if(cars.Count <= 0)
			return;

		SetSliderMinMaxValues(); //make menu UI look interactive & cool

		ShowCar();
	}

	/// <summary>
	/// direction is expected to be -1 or +1. The index wraps, so stepping back from 0 gives the
	/// last car.
	/// </summary>
	public void ScrollCar(int direction)
	{
		lastCar = currentCar;
		currentCar += direction;

		//if array size limits are exceeded adjust car index value
		if(currentCar >= cars.Count)
			currentCar -= cars.Count;
		else if(currentCar < 0)
			currentCar += cars.Count;
		
		ShowCar();
	}

	void ShowCar()
	{
		// lastCar equals currentCar on the first call, so the model is hidden and then shown
		// again.
		carModels[lastCar].SetActive(false);
		carModels[currentCar].SetActive(true);

		ShowCarStats();
	}

	/// <summary>
	/// Sliders keep their scene-set ranges when only one car exists.
	/// </summary>
	void SetSliderMinMaxValues()
	{
		float maxAccel = cars[0].acceleration;
		float maxSpeed = cars[0].topSpeed;
		float maxGrip = cars[0].grip;
		float minAccel = cars[0].acceleration;
		float minSpeed = cars[0].topSpeed;
		float minGrip = cars[0].grip;

		//the slider ranges are only set when there is more than one car
		if(cars.Count <= 1)
			return;

		for (int i = 1; i < cars.Count; i++) 
		{
			if(cars[i].acceleration > maxAccel)
				maxAccel = cars[i].acceleration;
			if(cars[i].topSpeed > maxSpeed)
				maxSpeed = cars[i].topSpeed;
			if(cars[i].grip > maxGrip)
				maxGrip = cars[i].grip;
			//min
			if(cars[i].acceleration < minAccel)
				minAccel = cars[i].acceleration;
			if(cars[i].topSpeed < minSpeed)
				minSpeed = cars[i].topSpeed;
			if(cars[i].grip < minGrip)
				minGrip = cars[i].grip;
		}

		accelSlider.maxValue = maxAccel;
		topSpeedSlider.maxValue = maxSpeed;
		gripSlider.maxValue = maxGrip;

		//slider mins at 80% out of range
		accelSlider.minValue = minAccel - 0.2f * minAccel;
		topSpeedSlider.minValue = minSpeed - 0.2f * minSpeed;
		gripSlider.minValue = minGrip - 0.2f * minGrip;
	}

	void ShowCarStats()
	{
		fwdIcon.SetActive(false);
		rwdIcon.SetActive(false);
		
		switch (cars[currentCar].drivetrain) {
		case Drivetrain.FrontWheel:
			fwdIcon.SetActive(true);
			break;
		case Drivetrain.RearWheel:
			rwdIcon.SetActive(true);
			break;
		case Drivetrain.AllWheel:
			rwdIcon.SetActive(true);
			fwdIcon.SetActive(true);
			break;
		}

		accelSlider.value = cars[currentCar].acceleration;
		topSpeedSlider.value = cars[currentCar].topSpeed;
		gripSlider.value = cars[currentCar].grip;

	}

	void ShowBestScore()
	{
		//convert current float score to string, without decimals (F = floating point, 0= no decimal)
		highscoreText.text = PlayerPrefs.GetFloat("DriftScore").ToString("F0");
	}

	void LoadAllCars()
	{
		//load all cars cardata objects of carsdata folder
		Object[] carsData = Resources.LoadAll(carsDataFolder, typeof(CarInfo));

		//check if array is empty
		if(carsData == null)
		{
			Debug.Log("Could not load any cars");
			return;
		}
	
		//convert generic objects to specific type objects
		for (int i = 0; i < carsData.Length; i++) {
			// Assumes every loaded object is a CarInfo. cars and carModels stay index-aligned.
			cars.Add(carsData[i] as CarInfo);
			LoadCarModel(cars[i]);
		}
	}

	void LoadCarModel(CarInfo info)
	{
		// Preview copies of the car are built with wheels and start hidden; ShowCar reveals one.
		GameObject g = Instantiate(info.carBody);
		Transform t = g.transform.FindChild("FLWheel");
		Instantiate (info.wheelPrefab, t.position, t.rotation).transform.SetParent(t);
		t = g.transform.FindChild("FRWheel");
		Instantiate (info.wheelPrefab, t.position, t.rotation).transform.SetParent(t);
		t = g.transform.FindChild("RLWheel");
		Instantiate (info.wheelPrefab, t.position, t.rotation).transform.SetParent(t);
		t = g.transform.FindChild("RRWheel");
		Instantiate (info.wheelPrefab, t.position, t.rotation).transform.SetParent(t);

		carModels.Add(g);
		carModels[carModels.Count - 1].SetActive(false);
	}

	public void Play()
	{
		// Stored as folder plus asset name so CarController can pass it straight to
		// Resources.Load.
		PlayerPrefs.SetString("SelectedCar", carsDataFolder + cars[currentCar].name);

		SceneManager.LoadScene(sceneName);
	}

	public void Quit ()
	{
		Application.Quit();
	}


}
