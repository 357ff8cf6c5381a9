// Stand-in for the GolfPlayer prefab (its art and editor wiring): the ball and the parts GolfPlayer looks up, built in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the GolfPlayer prefab (kept out of the scene under an inactive holder; DatabaseHandler instantiates the
/// players from it) as it held them: the ball (Rigidbody, SphereCollider, BallCollision, BallPhysics)
/// in its container, the aiming arrow, the trajectory previews, the shadow, the club stats (the player's and the
/// bots'), the bot agent, the stuck check and the hole magnet. The parts GolfPlayer's own fields point at (the ball
/// power, the marker over the ball, the club stats) are the engine's wiring of the prefab.
/// </summary>
public static class GolfPlayerPlaceholder
{
    public const float BallRadius = 0.05f;

    public static GolfPlayer Build(Transform prefabsHolder)
    {
        GameObject root = new GameObject("GolfPlayer");
        root.SetActive(false);
        root.transform.SetParent(prefabsHolder, false);

        GolfPlayer player = root.AddComponent<GolfPlayer>();
        player.GodRayMask = LayerMask.GetMask("Ground");
        player.GroundLayer = LayerMask.GetMask("Ground");
        player.AccuracyRayCastLayerMask = LayerMask.GetMask("Ground", "Environment");

        // the parts wired for the prefab's fields, put where the prefab holds them
        Transform ballContainer = root.transform.Find("ballContainer");
        Transform ball = root.transform.Find("ballRigidbody");
        ball.name = "Ball";
        ball.SetParent(ballContainer, false);
        Rigidbody body = ball.GetComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        ball.gameObject.AddComponent<SphereCollider>().radius = BallRadius;
        ball.gameObject.AddComponent<BallCollision>();
        ball.gameObject.AddComponent<BallPhysics>();
        root.transform.Find("BallMesh").SetParent(ball, false);
        Transform trails = root.transform.Find("trailsContainer");
        trails.SetParent(ball, false);
        root.transform.Find("trailRenderer").SetParent(trails, false);
        Transform cursor = root.transform.Find("shotCursorContainer");
        cursor.name = "ShotCursorArrow";
        cursor.gameObject.AddComponent<ShotCursor>();
        WireClubStats(player.PlayerClubStatHandler);

        Part(root, "ShotTrajectoryHandler").AddComponent<ShotTrajectoryHandler>();
        Part(root, "ShotTrajectoryPreviewParabolic").AddComponent<ShotTrajectoryPreviewParabolic>();
        Part(root, "ShadowManager").AddComponent<ShadowManager>();
        WireClubStats(Part(root, "ClubStatHandlerForMonkeys").AddComponent<ClubStatHandler>());
        Part(root, "PlayerHoleMagnet").AddComponent<PlayerHoleMagnet>();

        MonkeyAgent agent = root.AddComponent<MonkeyAgent>();
        agent.enabled = false;
        root.AddComponent<CheckBallStuck>();

        root.SetActive(true);
        return player;
    }

    /// <summary>The club stats' tables as the prefab's assets held them: five levels each (a club's stat 1 to 5), the power's extra curve rising.</summary>
    private static void WireClubStats(ClubStatHandler handler)
    {
        ClubStatPowerConfigList power = ScriptableObject.CreateInstance<ClubStatPowerConfigList>();
        power.GetConfigByIndex(0).AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        ClubStatParabolicPowerConfigList parabolicPower = ScriptableObject.CreateInstance<ClubStatParabolicPowerConfigList>();
        parabolicPower.GetConfigByIndex(0).AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 10f));
        ClubStatGuideLineConfigList guideLine = ScriptableObject.CreateInstance<ClubStatGuideLineConfigList>();
        guideLine.GetConfigByIndex(0).Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        // the higher levels of each stat (2 to 5): the number the shot reads grows with the level
        for (int level = 1; level < 5; level++)
        {
            AddLevel(power, new ClubStatPowerConfig { AnimationCurve = power.GetConfigByIndex(0).AnimationCurve, Amplitude = 1f + 0.1f * level });
            AddLevel(parabolicPower, new ClubStatParabolicPowerConfig { AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 10f + level)) });
            AddLevel(guideLine, new ClubStatGuideLineConfig { Curve = guideLine.GetConfigByIndex(0).Curve, MaxLenghtAt = 0.8f + 0.05f * level });
        }
        ClubStatAccuracyConfigList accuracy = ScriptableObject.CreateInstance<ClubStatAccuracyConfigList>();
        ClubStatParabolicAccuracyConfigList parabolicAccuracy = ScriptableObject.CreateInstance<ClubStatParabolicAccuracyConfigList>();
        ClubStatParabolicGuideLineConfigList parabolicGuideLine = ScriptableObject.CreateInstance<ClubStatParabolicGuideLineConfigList>();
        for (int level = 1; level < 5; level++)
        {
            AddLevel(accuracy, new ClubStatAccuracyConfig { Value = level });
            AddLevel(parabolicAccuracy, new ClubStatParabolicAccuracyConfig { ParabolicCurveMultiplier = level });
            AddLevel(parabolicGuideLine, new ClubStatParabolicGuideLineConfig { ParabolicCurveMultiplier = level });
        }

        UIPrefabsPlaceholder.Wire(handler, "powerConfigList", power);
        UIPrefabsPlaceholder.Wire(handler, "parabolicPowerConfigList", parabolicPower);
        UIPrefabsPlaceholder.Wire(handler, "guideLineConfigList", guideLine);
        UIPrefabsPlaceholder.Wire(handler, "accuracyConfigList", accuracy);
        UIPrefabsPlaceholder.Wire(handler, "parabolicAccuracyConfigList", parabolicAccuracy);
        UIPrefabsPlaceholder.Wire(handler, "parabolicGuideLineConfigList", parabolicGuideLine);
        UIPrefabsPlaceholder.Wire(handler, "controlConfigList", ScriptableObject.CreateInstance<ClubStatControlConfigList>());
        UIPrefabsPlaceholder.Wire(handler, "newControlConfigList", ScriptableObject.CreateInstance<NewClubStatControlConfigList>());
    }

    private static void AddLevel<T>(ClubStatConfigList<T> list, T config) where T : IClubStatConfig, new()
    {
        ((List<T>)UIPrefabsPlaceholder.Read(list, "configs")).Add(config);
    }

    private static GameObject Part(GameObject root, string name)
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(root.transform, false);
        return part;
    }
}
