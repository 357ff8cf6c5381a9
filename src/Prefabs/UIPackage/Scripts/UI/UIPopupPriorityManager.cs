using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popups the game opens by itself (not on a tap) wait here and open one at a time,
/// in the main menu, when no other popup is up.
/// </summary>
public class UIPopupPriorityManager : MonoBehaviour
{
    private readonly List<Type> pending = new List<Type>();

    /// <summary>A new session: what waited for the previous one no longer applies; its Facebook rewards wait to be collected.</summary>
    public void OnSessionStateReceived(golf.session_state data)
    {
        pending.Clear();
        PlayerData player = PlayerData.Instance;
        if (player.FacebookLoginPrize.IsAvailable || player.FacebookReferralPrize.IsAvailable)
        {
            Request<UIFacebookRewardPopup>();
        }
    }

    public void Request<T>() where T : UIPopup
    {
        if (!pending.Contains(typeof(T)))
        {
            pending.Add(typeof(T));
        }
    }

    public void ShowFacebookInviteLogin()
    {
        Request<UIFacebookInviteLoginPopup>();
    }

    private void Update()
    {
        if (pending.Count == 0 || GameManager.Instance == null || GameManager.Instance.CurrentGameState != GameState.GameStateTypes.Menu)
        {
            return;
        }

        UIManager ui = UIManager.Instance;
        if (ui.GetAllActiveObjects().Exists(o => o is UIPopup))
        {
            return;
        }

        Type next = pending[0];
        pending.RemoveAt(0);
        ui.Show(ui.Get(next));
    }
}
