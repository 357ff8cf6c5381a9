/*
 * One leaderboard row. Setup writes the name, a score of 0 and a starting position, then applies
 * either the current-user or the other-user colours. UpdateName repeats the name and colour logic
 * without touching the score. UpdatePosition refreshes the score, position and flag until
 * SetAsQuitted freezes the row and dims its name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIngameRankItem : MonoBehaviour
{

    public Text TfName;
    public Text TfScore;
    public Text TfPosition;
    public GameObject FlagGo;

    // Layout
    public Image MainBg;
    public Image PositionBg;
    public Image PositionBgAngle;
    public GameObject positionGO;

    [Header("Current user colors")]
    public Color currentUserColor;
    public Color currentUserPointsColor;
    public Color currentUserPositionColor;
    public Color currentUserPositionBgColor;

    [Header("Other user colors")]
    public Color otherUserColor;
    public Color otherUserPointsColor;
    public Color otherUserPositionColor;
    public Color otherUserPositionBgColor;

    public bool hasLeft;

    public void Setup(string playerName, bool itsme = false)
    {
        // Set Name
        if (itsme == true && !GolfFacebook.Instance.IsLoggedIn)
        {
            TfName.text = string.Format("{0} ({1})", playerName, LocalizationManager.Instance.GetLocaleString("gameplay_you"));
        }
        else
        {
            TfName.text = playerName;
        }

        // Set Value
        int points = 0;

        TfScore.text = points.ToString();

        // This starting position text stays until UpdatePosition overwrites it.
        int pos = 6;

        TfPosition.text = pos.ToString();


        if (itsme)
        {
            MainBg.color = currentUserColor;
            TfScore.color = currentUserPointsColor;
            TfPosition.color = currentUserPositionColor;

            PositionBg.color = currentUserPositionBgColor;
            PositionBgAngle.color = currentUserPositionBgColor;
        }
        else
        {
            MainBg.color = otherUserColor;
            TfScore.color = otherUserPointsColor;
            TfPosition.color = otherUserPositionColor;

            PositionBg.color = otherUserPositionBgColor;
            PositionBgAngle.color = otherUserPositionBgColor;
        }       

    }

    public void SetFlagActive(bool active)
    {
        // The flag is toggled only when its state actually changes.
        if(FlagGo.activeSelf != active)
        {
            FlagGo.SetActive(active);
        }
    }

    public void UpdateName(string playerName, bool itsme = false)
    {
        // Set Name
        if (itsme == true && !GolfFacebook.Instance.IsLoggedIn)
        {
            TfName.text = string.Format("{0} ({1})", playerName, LocalizationManager.Instance.GetLocaleString("gameplay_you"));
        }
        else
        {
            TfName.text = playerName;
        }
        
        if (itsme)
        {
            MainBg.color = currentUserColor;
            TfScore.color = currentUserPointsColor;
            TfPosition.color = currentUserPositionColor;

            PositionBg.color = currentUserPositionBgColor;
            PositionBgAngle.color = currentUserPositionBgColor;
        }
        else
        {
            MainBg.color = otherUserColor;
            TfScore.color = otherUserPointsColor;
            TfPosition.color = otherUserPositionColor;

            PositionBg.color = otherUserPositionBgColor;
            PositionBgAngle.color = otherUserPositionBgColor;
        }
    }

    public void UpdatePosition(int score, int position, bool flagActive)
    {
        // After SetAsQuitted, updates are ignored, so the row keeps its last score and position.
        if (hasLeft)
        {
            return;
        }
        // A score of 0 is shown as "-" rather than as a number.
        TfScore.text = (score == 0) ? "-" : score.ToString();
        TfPosition.text = position.ToString();
        SetFlagActive(flagActive);
    }

    public void SetAsQuitted()
    {
        hasLeft = true;

        SetFlagActive(false);

        // The name turns white at 60% alpha to mark the player as gone.
        TfName.color = new Color(1, 1, 1, 0.6f);
    }
}
