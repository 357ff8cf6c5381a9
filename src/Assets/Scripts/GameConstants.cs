/*
 * Holds two constants assets behind a static singleton; in Awake, any later instance destroys its
 * own GameObject, keeping the first.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour
{
    public GameConstantsSO GameConstantsSO;
    public GameConstantsSO GameConstantsSOForMonkeys;
    public static GameConstants Instance { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
}
