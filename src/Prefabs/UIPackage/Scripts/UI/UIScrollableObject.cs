using UnityEngine;

// An object that a scrollable list holds, kept in the UI databases.
public class UIScrollableObject : MonoBehaviour
{
}
