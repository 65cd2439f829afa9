/*
 * Holds one car's stats and graphics as an asset, which the editor's create menu can produce.
 */
using UnityEngine;

[CreateAssetMenu]
public class CarInfo : ScriptableObject {

	[Header("Car Stats")]
	public Drivetrain drivetrain;
	public float acceleration = 22f;
	public float topSpeed = 100f;
	public float grip = 22f;
	[Range(10,60)]public float steerAngle = 30f;
	[Header("Graphics")]
	public GameObject carBody;
	public GameObject wheelPrefab;


}
