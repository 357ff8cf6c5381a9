/*
 * Tuning asset for one bot difficulty, found by Type through MonkeyBrainList. The Learning Mode
 * fields control how the bot samples shots: the number of ray directions, their half-angle and
 * range, which layers they hit, a normalized force range, and how close a shot must land to be
 * saved. The Testing Mode limits decide when a replayed shot is discarded.
 */
using System;
using UnityEngine;

public class MonkeyBrain : ScriptableObject
{
	[System.Serializable]
	public class Calibration
	{
		public int DistanceFromPar { get; private set; }
		public float Rate { get; private set; }
		public Calibration(int dist, float rate)
		{
			DistanceFromPar = dist; Rate = rate;
		}
	}
	[Tooltip("Bot Difficulty")]
	public golf.ownership_info.level_type Type;
	[Header("[Learning Mode]")]
	[Tooltip("Power ClubStat [1-5]")]
	[Range(1,5)]
	public int ClubPower = 1;
	[Tooltip("Used to skip saving records with a non wanted number of shots")]
	public int PAR_Minus = 0;
	public int PAR_Adder = 3;
	[Tooltip("What is included in raycast detection")]
	public LayerMask LayerMask;
	[Tooltip("Are 'Triggers' included in raycast detection?")]
	public QueryTriggerInteraction QueryTriggerInteraction;
	[Tooltip("Number of directions which bot can shoot")]
	public int RaysCount = 8;
	[Tooltip("Bot Sight Radius")]
	public float RaycastMaxDistance = 10f;
	[Tooltip("Max half-angle for possible directions to shoot")]
	public float RaycastMaxHalfAngle = 90f;
	[Tooltip("Add a direction towards next Graph Point?")]
	public bool AddForwardRay = true;
	[Tooltip("Normalized MIN shoot force [0-1]")]
	[Range(0f,1f)]
	public float MinForce = 0.1f;
	[Tooltip("Normalized MAX shoot force [0-1]")]
	[Range(0f,1f)]
	public float MaxForce = 1f;
	[Tooltip("Distance to reach in order to save a shot")]
	public float shotDistanceThreshold = 3f;
	[Tooltip("Distance to reach from sand in order to save a shot")]
	public float shotDistanceThresholdOnSand = 0.5f;
	[Tooltip("Rate by which a 'Wrong Shot' is saved [0-1]")]
	[Range(0f,1f)]
	public float SaveWrongShotRate = 0.1f;

	[Header("[Testing Mode]")]
	[Tooltip("The shot is 'DISCARDED' from Testing if the number of additive shot is over this value")]
	public int MaxAdditiveShots = 3;
	[Tooltip("The shot is 'DISCARDED' from Testing if the sum of all shot errors is over this value")]
	public float MaxTotalDistanceError = 0.1f;
	/// <summary>
	/// Static, so every brain shares one value and none of them stores it in its asset.
	/// </summary>
	public static float MaxTotalDistanceErrorSand = 2f;
	public static float MaxTotalDistanceErrorIce = 2f;
}
