/*
 * Fills a number followed by a localized suffix: positions get a suffix that depends on the rank,
 * and scores get one fixed suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardPositionText : MonoBehaviour {

    public Text MainText;
    public Text AppendixText;

    public Image Icon;

    public void SetPositionText(int Position, bool enableIcon = true)
    {
        MainText.text = Position.ToString();

        AppendixText.text = GetAppendixText(Position);
    }

    public void SetScoreText(int score, bool enableIcon = true)
    {
        MainText.text = score.ToString();

        AppendixText.text = GetScoreAppendixText();
    }

    public static string GetAppendixText(int pos)
    {
        // Positions below 4 use their own key, so 2 reads "rank_position_app_2". Positions of 4
        // and above all share "rank_position_app_4", and 0 or negative values still build a key
        // from the number.
        if (pos < 4)
        {
            return LocalizationManager.Instance.GetLocaleString("rank_position_app_" + pos);
        }
        else
        {
            return LocalizationManager.Instance.GetLocaleString("rank_position_app_4");
        }
        
    }

    string GetScoreAppendixText()
    {
        return LocalizationManager.Instance.GetLocaleString("rank_score_app");
    }
}
