/*
 * Shows the local player's avatar, name, level and a radial XP fill, and places a particle marker
 * at the fill's edge on a circle. Initialize reads everything from PlayerData. ExpFilling is a
 * coroutine that animates an XP reward: it grows the fill and counts the displayed amount down.
 * When the reward crosses the level threshold, it splits into two timed segments around a level-up
 * effect. CirclePosition converts a fill fraction into the marker's anchored position for both
 * paths.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Utils;

public class UIUserElement : MonoBehaviour {

    [SerializeField] private Text            TfPlayerName;
    [SerializeField] private Text            TfPlayerLevel;
    [SerializeField] private Image           ImgAvatar;
    [SerializeField] private Image           ExpFill;
    [SerializeField] private Animation       LevelAnim;
    [SerializeField] private RectTransform   XpFxRectTransform;
    [SerializeField] private ParticleSystem  XpFx;

    /// <summary>
    /// Set by Initialize and again by ExpFilling, so either can run first.
    /// </summary>
    private ConfigurationManager             configManager;
    private UIRewardPage                     uiRewardPage;

    public void Initialize()
    {
        if (PlayerData.Instance.AvatarSprite != null)
        {
            ImgAvatar.sprite = PlayerData.Instance.AvatarSprite;
        }
        else
        {
            ImgAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
        }

        if (TfPlayerName != null)
        {
            TfPlayerName.text = PlayerData.Instance.CoreDetails.DisplayName;
        }

        configManager = ConfigurationManager.Instance;

        if (PlayerData.Instance.ActivityDetails != null)
        {
            int playerLevel = PlayerData.Instance.ActivityDetails.Level;
            int playerXp = PlayerData.Instance.ActivityDetails.Xp;

            if (TfPlayerLevel != null)
            {
                TfPlayerLevel.text = playerLevel.ToString();
            }

            if(LevelAnim != null)
            {
                LevelAnim.Rewind();
                LevelAnim.Stop();
            }

            // An unknown level falls back to a requirement of 1, which avoids a missing key and
            // division by zero. The fill is then Xp itself, which Image.fillAmount clamps into
            // 0..1.
            int xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary.ContainsKey(playerLevel) ? configManager.XpProgressionConfigs.progressDictionary[playerLevel].XpNeededForNextLevel : 1;
            float currentXpFill = (float)playerXp / xpNeededForNextLevel;
            ExpFill.fillAmount = currentXpFill;
            if (XpFxRectTransform != null)
            {
                // Puts the marker at the current fill position on a circle of radius 60, starting
                // from the top.
                XpFxRectTransform.anchoredPosition = CirclePosition(60f, currentXpFill,  270);
                XpFx.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The angle is the fraction times 360 plus offset, and Y is negated. With offset 270, 0 gives
    /// (0, 60), the top. 0.25 gives (60, 0), the right, so the marker moves clockwise like the
    /// fill.
    /// </summary>
    private Vector2 CirclePosition(float radius, float normalizedAngle, float offset)
    {
        float angleDeg = normalizedAngle * 360 + offset;
        return new Vector2(radius * Mathf.Cos(angleDeg * Mathf.Deg2Rad),-radius * Mathf.Sin(angleDeg * Mathf.Deg2Rad));
    }

    public void Signal_OnBtUserRelease()
    {
        UIManager.Instance.Show<UIUserProfilePage>();
    }

    /// <summary>
    /// The reward comes from the selected tier's RewardXpWin at index rank. The bar starts from
    /// xpBeforeReward over the current level's requirement.
    /// </summary>
    public IEnumerator ExpFilling(int rank, int xpBeforeReward, Text tfExp, Text tfLevelUp, Animation levelUpTextAnim)
    {
        configManager = ConfigurationManager.Instance;
        int tier = GameManager.Instance.CurrentSelectedTierId;
        int XPAmountWonInPosition = configManager.TiersConfigs.TiersConfigByID[tier].RewardXpWin[rank];
        int xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary[PlayerData.Instance.ActivityDetails.Level].XpNeededForNextLevel;

        tfExp.gameObject.SetActive(true);
        tfExp.text = XPAmountWonInPosition.ToString();

        float currentFill = (float)xpBeforeReward / xpNeededForNextLevel;
        ExpFill.fillAmount = currentFill;

        float duration = 0.8f;
        float t = duration;
        XpFx.gameObject.SetActive(true);
        XpFx.Play();

        // Holds for half a second while the particles start, before the fill moves.
        yield return new WaitForSeconds(0.5f);

        //sum expBar
        if (xpBeforeReward + XPAmountWonInPosition < xpNeededForNextLevel)
        {
            //hasn't leveled up
            while (t > 0)
            {
                t -= TimeManager.deltaTime;
                float nextXpFill = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, currentFill, (float)XPAmountWonInPosition / xpNeededForNextLevel, duration);
                ExpFill.fillAmount = nextXpFill;
                float subXP = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, xpBeforeReward, -xpBeforeReward, duration);
                tfExp.text = Mathf.Clamp((int)subXP, 0, xpBeforeReward).ToString();
                XpFxRectTransform.anchoredPosition = CirclePosition(60f,nextXpFill,270);
                yield return null;

            }
            // Snaps to the exact final fill, because the loop can stop short of the end.
            ExpFill.fillAmount = currentFill + ((float)XPAmountWonInPosition / xpNeededForNextLevel);
        }
        else
        {
            //did level up
            int xpToLevelUp = xpNeededForNextLevel - xpBeforeReward;
            int xpToAddAfterLevelUp = XPAmountWonInPosition - xpToLevelUp;
            float firstPartDuration = (float)xpToLevelUp / XPAmountWonInPosition;
            t = firstPartDuration;
            while (t > 0)
            {
                t -= TimeManager.deltaTime;
                float nextAmountToSum = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, currentFill, (float)xpToLevelUp / xpNeededForNextLevel, duration);
                ExpFill.fillAmount = nextAmountToSum;
                float subXP = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, xpToLevelUp, -xpToLevelUp, duration);
                tfExp.text = Mathf.Clamp((int)subXP, 0, xpToLevelUp).ToString();
                yield return null;

            }

            tfExp.text = xpToAddAfterLevelUp.ToString();
            ExpFill.fillAmount = 1;
            // Only the displayed level is incremented; PlayerData's level is not changed here.
            TfPlayerLevel.text = (PlayerData.Instance.ActivityDetails.Level + 1).ToString();
            tfLevelUp.text = LocalizationManager.Instance.GetLocaleString("level_up");
            tfLevelUp.gameObject.SetActive(true);
            levelUpTextAnim.Play();
            LevelAnim.Play();
            yield return new WaitForSeconds(0.2f);
            // The carried-over XP is measured against the next level's requirement, so Level + 1
            // must exist in progressDictionary.
            xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary[PlayerData.Instance.ActivityDetails.Level + 1].XpNeededForNextLevel;
            ExpFill.fillAmount = 0;
            currentFill = 0;
            float secondPartDuration = duration - firstPartDuration;
            t = secondPartDuration;

            while (t > 0)
            {
                t -= TimeManager.deltaTime;
                float nextAmountToSum = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, currentFill, (float)xpToAddAfterLevelUp / xpNeededForNextLevel, duration);
                ExpFill.fillAmount = nextAmountToSum;
                float subXP = DALTETEC.Math.DALTETECEasing.EaseInCubic(duration - t, xpToAddAfterLevelUp, -xpToAddAfterLevelUp, duration);
                tfExp.text = Mathf.Clamp((int)subXP, 0, xpToAddAfterLevelUp).ToString();
                yield return null;

            }
            // Ends on the carried-over fraction of the new level, for example 30/need.
            ExpFill.fillAmount = (float)xpToAddAfterLevelUp / xpNeededForNextLevel;
        }

        // Clears the counter and stops the particles, then holds half a second before the
        // coroutine ends.
        tfExp.text = "0";
        XpFx.Stop();
        yield return new WaitForSeconds(0.5f);
    }
}
