using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's root: makes the game's managers as that scene held them, in the order their
/// Awake methods need, shows the connecting page and logs in. Entering the menus shows the main menu.
/// </summary>
public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        Add<TaskExecutorScript>();
        Add<LocalizationManager>();
        Add<ConfigurationManager>();
        MatchScenePlaceholder.Build(transform);
        Add<GameManager>();
        Add<UIManager>();
        Add<GolfBackButton>();
        new GolfNetworkManager();
        Add<LoginManager>();
    }

    private IEnumerator Start()
    {
        GameManager.Instance.State.StateChanged += OnStateChanged;
        UIManager.Instance.Show<UIConnectingPage>();

        // every manager's Start runs first, as in a loaded scene
        yield return null;
        LoginManager.Instance.InitialLogin();
    }

    private T Add<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(transform, false);
        return go.AddComponent<T>();
    }

    private void OnStateChanged(GameState.GameStateTypes state)
    {
        if (state != GameState.GameStateTypes.Menu)
        {
            return;
        }

        UIManager ui = UIManager.Instance;
        ui.Hide<UIWaitConnectPopup>();
        ui.Hide<UILoginPage>();
        ui.Hide<UIConnectingPage>();
        ui.Show<UIMain>();
    }
}
