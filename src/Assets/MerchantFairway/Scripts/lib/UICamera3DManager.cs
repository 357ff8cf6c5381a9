using UnityEngine;

/// <summary>
/// Puts the menu's 3D camera where the main menu or the open-box page looks from.
/// </summary>
public class UICamera3DManager : Manager<UICamera3DManager>
{
    [SerializeField]
    private Transform mainPoint;

    [SerializeField]
    private Transform boxPoint;

    public void OnMain()
    {
        MoveCamera(mainPoint);
    }

    public void OnBoxAppear()
    {
        MoveCamera(boxPoint);
    }

    private void MoveCamera(Transform point)
    {
        Transform cam = GameManager.Instance.Elements3DRef.Cam.transform;
        cam.position = point.position;
        cam.rotation = point.rotation;
    }
}
