using UnityEngine;

/// <summary>
/// A currency counter of the UI.
/// </summary>
public class UICurrency : MonoBehaviour
{
    public enum CurrencyTypes
    {
        Soft,
        Hard
    }
}
