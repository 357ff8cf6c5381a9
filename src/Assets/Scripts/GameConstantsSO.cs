/*
 * Holds tunable gameplay values as a ScriptableObject asset edited in the Unity inspector, with
 * Header attributes grouping them into ball physics, camera, terrain, shot, accuracy, magnet,
 * audio, input and misc sections. Values saved on the asset replace the field initializers shown
 * here once Unity deserializes it. The only behaviour is EvaluatePowerByDistance, which picks one
 * of five distance-to-power curves by club power and samples it at the given distance.
 */
using System;
using UnityEngine;

[Serializable]
public class GameConstantsSO : ScriptableObject
{
    /// <summary>
    /// Header attributes only group fields in the inspector and have no effect on the values at
    /// runtime.
    /// </summary>
    [Header("Ball Physics")]
    public bool EnableBounceOverride = false;

    /// <summary>
    /// Five curves selected by club power 0 to 4 through EvaluatePowerByDistance, which uses
    /// distance as the curve's time axis.
    /// </summary>
    public AnimationCurve ShotPowerByDistanceCurve0;
    public AnimationCurve ShotPowerByDistanceCurve1;
    public AnimationCurve ShotPowerByDistanceCurve2;
    public AnimationCurve ShotPowerByDistanceCurve3;
    public AnimationCurve ShotPowerByDistanceCurve4;
    public float VelocityMultiplierAfterBounce = 1.1f;
    public float VelocityMultiplierOnEachBounce = 0.1f;

    public float BounceOnGroundRecognitionThreshold = 1.0f;
    public float GroundRecognitionAngle = 10.0f;
    public float ForceAddedAfterBounce = 10f;



    public float ImpulseOnBounceThreshold = 1;

    public float VelocityMagnitudeOnFirstBounce = 3.4f;


    public float MaxSlopeForRolling = 30;
    public bool EnableCheckBallStuckOnSlope = true;

    [Header("Camera values")]
    public Vector3 CameraPositionOffset = new Vector3(0, 1.9f, -2.4f);

    [Header("Camera animations values")]
    public float GoToAirAfterHole_WaitTime = 0.8f;

    public float GoToAirAfterHole_lerpSpeed = 6;

    public Vector3 GoToAirAfterHole_Position = new Vector3(0, 4, -4);

    public Vector3 GoToAirAfterHoleTarget_Position = new Vector3(0, 4, -4);

    [Header("Terrains values")]
    public float BallBaseDrag = 0.7f;
    public float GrassDragCoeff = 1.0f;
    public float SandDragCoeff = 14;
    public float IceDragCoeff = 0.01f;
    public float IceBrakerCoeff = 2.0f;
    public float BallAngularDragOnIce = 0.1f;
    public float HighGrassDragCoeff = 5.0f;
    public float SlopeDragCoeff = 0.05f;

    [Header("Shoot values")]
    public float ShootAngleOnSand = 45.0f;

    [Header("Accuracy values")]
    public float MinimumHelpingAngleTrigger = 5;

    public float DegreePerLevel = 1;

    public float TooCloseToHelpDistance = 3;
    public float MagnetInnerRadiusIncrementPerLevel = 0.4f;

    [Header("Hole Magnet values")]
    public float BaseMagnetInnerForce = 2.5f;
    public float RepulsivePower = 200.0f;
    public int MaximumAllowedAngleInner = 90;
    public float InnerRadius = 0.4f;

    public float NoEscapeRadius = 0.4f;

    public float DeltaAltitude = 3.5f;

    public float MaxMagnetAttractBallSpeed = 8;

    [Header("Audio Thresholds values")]
    public float BallRampSoundSqrMagnetudeThreshold = 20;


    [Header("Input Tweak")]
    public float SpeedThresholdForInputEnableOnTapInRush = 1.0f;

    [Header("Misc")]
    public float OffgameMusicVolume = 0.3f;


    /// <summary>
    /// Maps club power 1 to 4 to the curve with the same number and evaluates it at distance, e.g.
    /// clubPower 3 with distance 12 returns ShotPowerByDistanceCurve3.Evaluate(12).
    /// </summary>
    public float EvaluatePowerByDistance(int clubPower, float distance)
    {
        switch (clubPower)
        {
            case 1: return ShotPowerByDistanceCurve1.Evaluate(distance);
            case 2: return ShotPowerByDistanceCurve2.Evaluate(distance);
            case 3: return ShotPowerByDistanceCurve3.Evaluate(distance);
            case 4: return ShotPowerByDistanceCurve4.Evaluate(distance);
            // Zero, negative and above-4 club powers all fall back to curve 0, e.g. clubPower 7
            // reads ShotPowerByDistanceCurve0.
            default: return ShotPowerByDistanceCurve0.Evaluate(distance);
        }
    }
}
