using UnityEngine;

/// <summary>The loaded environment scene's root: its main light and its scenery.</summary>
public class EnvData : MonoBehaviour
{
    public static EnvData CurrentEnvData { get; private set; }

    public Light MainLight;
    public GameObject Env;

    private void Awake()
    {
        CurrentEnvData = this;
    }

    private void OnDestroy()
    {
        if (CurrentEnvData == this)
        {
            CurrentEnvData = null;
        }
    }
}
