using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tap on this object (UI or 3D) calls its event; disabled, it lets taps through.
/// </summary>
public class OnTapEvent : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnTap = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enabled)
        {
            OnTap.Invoke();
        }
    }
}
