using UnityEngine;

/// <summary>The ring around the player's ball where a touch starts aiming: shown while the player can shoot.</summary>
public class UIPlayerBallAreaIndicator : UIObject
{
    public GameObject Ring;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Panel; }
    }

    private void LateUpdate()
    {
        bool visible = GameManager.Instance.ThePlayer.CanShoot();
        if (Ring.activeSelf != visible)
        {
            Ring.SetActive(visible);
        }
    }
}
