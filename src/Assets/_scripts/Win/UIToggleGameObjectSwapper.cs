/*
 * Switches between two GameObjects for an on/off toggle and reports clicks through a bool signal.
 */
using DALTETEC.UI;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIToggleGameObjectSwapper : MonoBehaviour
{
    public GameObject OnGo;
    public GameObject OffGo;
    public Signal OnToggleSignal = Signal.Create<bool>();

    private Button button;
    private bool isOn = true;

    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn  = value;
            OnGo.SetActive(isOn);
            OffGo.SetActive(!isOn);
        }
    }

    /// <summary>
    /// Only clicks invoke the signal with the new state; SetToggle changes visuals silently.
    /// </summary>
    public void OnToggleClick()
    {
        IsOn = !IsOn;
        OnToggleSignal.Invoke (isOn);
    }

    public void SetToggle(bool active)
    {
        IsOn = active;
    }
}
