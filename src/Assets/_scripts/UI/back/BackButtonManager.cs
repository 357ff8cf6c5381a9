using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The device's back key (Escape): hands it to the game, and asks before quitting the app.
/// </summary>
public abstract class BackButtonManager : MonoBehaviour
{
    protected static BackButtonManager instance;

    private GameObject quitConfirm;

    public static BackButtonManager Instance
    {
        get { return instance; }
    }

    protected void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || (InputAreDisabled() && quitConfirm == null))
        {
            return;
        }

        if (quitConfirm != null)
        {
            CloseQuitConfirm();
            return;
        }

        HandleBackKeyPressed();
    }

    /// <summary>Asks the player whether to leave the app.</summary>
    public void QuitGame()
    {
        if (quitConfirm != null)
        {
            return;
        }

        SetInputDisabled(true);
        quitConfirm = new GameObject("QuitConfirm");
        quitConfirm.transform.SetParent(transform, false);
        quitConfirm.AddComponent<Canvas>().sortingOrder = 1000;
        quitConfirm.AddComponent<GraphicRaycaster>();
        AddText(quitConfirm, "Message", GetQuitConfirmText());
        AddButton("Yes", GetQuitYesText()).onClick.AddListener(OnQuitConfirmed);
        AddButton("No", GetQuitNoText()).onClick.AddListener(CloseQuitConfirm);
    }

    private Button AddButton(string name, string label)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(quitConfirm.transform, false);
        AddText(go, "Label", label);
        return go.AddComponent<Button>();
    }

    private static void AddText(GameObject parent, string name, string text)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<Text>().text = text;
    }

    private void OnQuitConfirmed()
    {
        CloseQuitConfirm();
        OnQuitChosen();
        Application.Quit();
    }

    private void CloseQuitConfirm()
    {
        Destroy(quitConfirm);
        quitConfirm = null;
        SetInputDisabled(false);
    }

    protected abstract void HandleBackKeyPressed();

    protected abstract bool InputAreDisabled();

    protected abstract bool ShouldSkipUpdate();

    protected abstract void SetInputDisabled(bool isDisabled);

    protected abstract string GetQuitConfirmText();

    protected abstract string GetQuitNoText();

    protected abstract string GetQuitYesText();

    protected abstract void OnQuitChosen();
}
