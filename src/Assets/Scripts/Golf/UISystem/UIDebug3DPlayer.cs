/*
 * Debug overlay for a golf player. It hides its child Text, finds the parent GolfPlayer and
 * disables itself on Awake. Start removes the object when there is no game manager, or else
 * registers it with the input provider; OnDestroy unregisters it. Its input callbacks are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebug3DPlayer : MonoBehaviour, IInputReceiver
{
    GolfPlayer player;

    Text text;

    MonkeyAgent agent;

    string content = string.Empty;

    private void Awake()
    {
        text = GetComponentInChildren<Text>();

        text.enabled = false;

        player = GetComponentInParent<GolfPlayer>();

        // Disabling here also delays Start, and so the receiver registration, until the component
        // is enabled.
        enabled = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        if(GameManager.Instance == null)
        {
            Destroy(gameObject);
            return;
        }

        InputProvider.Instance.AddReceiver(this);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void OnDestroy()
    {
        InputProvider.Instance.RemoveReceiver(this);
    }

    void IInputReceiver.OnInputDown(Vector3 position)
    {
    }

    void IInputReceiver.OnInputPressed(Vector3 position)
    {
    }

    void IInputReceiver.OnInputUp(Vector3 position)
    {
    }
}
