/*
 * Holds the ball and two camera input components and chooses which camera component is enabled. It
 * stores that choice and the shot power in PlayerPrefs. Start applies the saved choice, which also
 * turns input on. SetInputEnabled passes the flag to the active camera component and the ball
 * only.
 */
using UnityEngine;

public class InputsManager : Manager<InputsManager>
{
    public enum CameraInputType
    {
        Sliding = 0,
        Circle
    }

    public InputBall InputBall { get { return inputBall; } }
    public InputCameraSlide InputCameraSlide { get { return inputCameraSlide; } }
    public InputCameraCircle InputCameraCircle { get { return inputCameraCircle; } }

    public bool IsInputEnable { get { return isInputEnabled; } }

    [SerializeField] private InputCameraSlide inputCameraSlide;
    [SerializeField] private InputCameraCircle inputCameraCircle;
    [SerializeField] private InputBall inputBall;
    public bool isDragghingCamera = false;
    public bool isDragghingShoot = false;

    public CameraInputType CurrentInputType;

    public bool IsInputInverted;

    bool isInputEnabled;

    void Start()
    {
        // A missing key reads 0 and selects circle input.
        SetInputTipe(DefaultInputType);
    }

    void Update()
    {
    }

    /// <summary>
    /// Saves the choice and always re-enables input.
    /// </summary>
    public void SetInputTipe(bool inputSlider = true)
    {
        if (inputSlider)
        {
            inputCameraSlide.enabled = true;
            inputCameraCircle.enabled = false;
            CurrentInputType = CameraInputType.Sliding;
        }
        else
        {
            inputCameraSlide.enabled = false;
            inputCameraCircle.enabled = true;
            CurrentInputType = CameraInputType.Circle;
        }
        DefaultInputType = inputSlider;
        SetInputEnabled(true);
    } 

    public void SetInputEnabled(bool enable)
    {
        // The inactive camera component's flag is left as it was.
        switch (CurrentInputType)
        {
            case CameraInputType.Sliding:
                inputCameraSlide.IsInputEnable = enable;
                break;
            case CameraInputType.Circle:
                inputCameraCircle.IsInputEnable = enable;
                break;
        }
        inputBall.SetInputEnabled(enable);
        isInputEnabled = enable;
    }

    public bool DefaultInputType
    {
        get { return PlayerPrefs.GetInt("DefaultInputType") == 1 ? true : false; }
        set { PlayerPrefs.SetInt("DefaultInputType", value ? 1 : 0); }
    }

    public void SetShotPower(float power)
    {
        // A zero power copies the player's multiplier into prefs; any other value is saved and
        // pushed to the player.
        if (power == 0)
        {
            if (GameManager.Instance)
                DefaultShotPower = GameManager.Instance.ThePlayer.PowMultiplier;
        }
        else
        {
            DefaultShotPower = power;
            if (GameManager.Instance)
                GameManager.Instance.ThePlayer.PowMultiplier = DefaultShotPower;
        }
    }

    public float DefaultShotPower
    {
        // GetFloat returns 0 for a missing key, the same value SetShotPower treats as "load from
        // player".
        get { return PlayerPrefs.GetFloat("DefaultShotPower"); }
        set { PlayerPrefs.SetFloat("DefaultShotPower", value); }
    }
}
