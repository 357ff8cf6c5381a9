// Stand-in for the game scene's match objects as the editor placed and wired them (the scene is not written).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the scene's match objects: the players' prefab (in DatabaseHandler), the game constants, the effects, the
/// stage, the camera planes, the flyers, the gameplay camera (tagged MainCamera, in its container, with the ambient
/// camera and the auto tracking) and the inputs (ball and camera).
/// </summary>
public static class MatchScenePlaceholder
{
    public static void Build(Transform parent)
    {
        // the prefabs the scene's objects point at, out of the scene
        Transform prefabs = UIPrefabsPlaceholder.PrefabsHolder(parent);
        DatabaseHandler databases = Add<DatabaseHandler>(parent, "DatabaseHandler");
        UIPrefabsPlaceholder.Wire(databases, "golfPlayerPrefab", GolfPlayerPlaceholder.Build(prefabs));
        UIDatabasesPlaceholder.Build(databases);
        // the bots' databases, blank until their bundles are loaded
        List<ScriptableObject> list = (List<ScriptableObject>)UIPrefabsPlaceholder.Read(databases, "databases");
        list.Add(ScriptableObject.CreateInstance<MonkeyDatabaseByHoleList>());
        list.Add(MonkeyBrainsPlaceholder.Build());

        GameConstants constants = Add<GameConstants>(parent, "GameConstants");
        constants.GameConstantsSO = ScriptableObject.CreateInstance<GameConstantsSO>();
        constants.GameConstantsSOForMonkeys = ScriptableObject.CreateInstance<GameConstantsSO>();
        WirePowerByDistance(constants.GameConstantsSO);
        WirePowerByDistance(constants.GameConstantsSOForMonkeys);

        Add<EffectsManager>(parent, "EffectsManager");
        Add<StageManager>(parent, "StageManager");
        Add<CameraPlanesManager>(parent, "CameraPlanesManager");
        Add<UIFlyersRequestsManager>(parent, "UIFlyersRequestsManager");

        GameObject cameraRoot = new GameObject("CameraManager");
        cameraRoot.SetActive(false);
        cameraRoot.transform.SetParent(parent, false);
        CameraManager cameraManager = cameraRoot.AddComponent<CameraManager>();
        cameraManager.RotationSettings = new List<CameraManager.CameraRotationSettings>
        {
            Rotation("Sliding"),
            Rotation("Circle")
        };
        cameraManager.MainCamera.gameObject.tag = "MainCamera";
        cameraManager.MainCamera.gameObject.AddComponent<CameraGoAway>();
        cameraManager.MainCamera.gameObject.AddComponent<LuckyShotCamera>();
        cameraManager.AmbientCamera.gameObject.AddComponent<Camera>();
        GameObject autoTracking = new GameObject("CameraAutoTracking");
        autoTracking.transform.SetParent(cameraRoot.transform, false);
        autoTracking.AddComponent<CameraAutoTracking>();
        cameraRoot.SetActive(true);

        // its ball and camera inputs are the engine's wiring of its fields
        Add<InputsManager>(parent, "InputsManager");
    }

    /// <summary>The bots' shot power for a distance to the cup, as the asset's curves held it: on the plain physics a ball rolls about 20 m a unit of power.</summary>
    private static void WirePowerByDistance(GameConstantsSO constants)
    {
        AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0.05f, 0.05f), new Keyframe(20f, 1f, 0.05f, 0.05f));
        constants.ShotPowerByDistanceCurve0 = curve;
        constants.ShotPowerByDistanceCurve1 = curve;
        constants.ShotPowerByDistanceCurve2 = curve;
        constants.ShotPowerByDistanceCurve3 = curve;
        constants.ShotPowerByDistanceCurve4 = curve;
    }

    private static CameraManager.CameraRotationSettings Rotation(string name)
    {
        CameraManager.CameraRotationSettings settings = new CameraManager.CameraRotationSettings();
        settings.Name = name;
        settings.FriciotnMult = 6f;
        settings.MaxSpeed = 20f;
        settings.SpeedMult = 498f;
        return settings;
    }

    private static T Add<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}
