using UnityEngine;

[System.Serializable]
public class NewClubStatControlConfig : IClubStatConfig
{
    [Range(0.0f, 1.0f)] public float PowerThreshold = 0.79f;
    public float FixedMinHalfAngle = 10.0f;
    public float FixedMaxHalfAngle = 30.0f;
    public float MinColorSpeed = 1.0f;
    public float MaxColorSpeed = 5.0f;
    public float MinLineWidth = 0.1f;
    public float MaxLineWidth = 0.3f;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}
