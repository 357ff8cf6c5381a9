using System.Collections.Generic;
using UnityEngine;


public class GiftingConfigData
{
    /// <summary>The cooldown time in seconds to gift someone again (default: 24h).</summary>
    public int GiftCooldownSecs = 24 * (60 * 60); 
    
    /// <summary>The item id of the Facebook object gifts.</summary>
    public string ObjectId = "YOUR_GIFT_OBJECT_ID";

    /// <summary>Flag to indicate if the gifting popup is enabled.</summary>
    public bool IsGiftingPopupEnabled = true;

    /// <summary>The matches limit per session that the player requires before the
    /// gifting incentive popup appears.</summary>
    public int GiftingIncentivePopupMatchesLimit = 1;

    /// <summary>The gifting incentive popup dismiss limit.</summary>
    public int GiftingIncentivePopupDismissLimit = 2;

    /// <summary>The gifting incentive popup dismiss days limit.</summary>
    public int GiftingIncentivePopupDismissDaysLimit = 3;

    /// <summary>The daily limit of how many times can appear the gifting incentive 
    /// popup for a given player.</summary>
    public int GiftingIncentivePopupDailyLimit = 1;
    
    /// <summary>The session limit is the amount of times per session that a
    /// gifting incentive popup will be shown.</summary>
    public int GiftingIncentivePopupSessionLimit = 1;

    /// <summary>Sets the minimum player level requirement to have the gifting incentive popup 
	/// appear.</summary>
    public int GiftingIncentivePopupLevelRequirement = 6;
}

/// <summary>
/// Flattens every socialConfig row into one key/value map.
/// </summary>
public class SocialConfigurationHandler : ConfigHandler
{
    private Dictionary<string, object> socialRowsDictionary;
    public GiftingConfigData CurrentGiftingConfigData;
    
    public SocialConfigurationHandler()
    { }

    public override void OnConfigFileProcessed()
    {
        socialRowsDictionary = new Dictionary<string, object>();

        List<ConfigurationRow> configRows = ConfigurationParser.GetList("socialConfig");

        foreach (ConfigurationRow row in configRows)
        {
            foreach (KeyValuePair<string, string> valuePair in row.GetAllData())
            {
                // Keys are merged across all rows, so the same key in two rows throws.
                socialRowsDictionary.Add(valuePair.Key, valuePair.Value);
            }   
        }

        CurrentGiftingConfigData = new GiftingConfigData();
        // Passing the field's own value as the fallback keeps the GiftingConfigData default when a
        // key is absent.
        CurrentGiftingConfigData.GiftCooldownSecs              = this.GetIntValue("giftCooldown", CurrentGiftingConfigData.GiftCooldownSecs);
        CurrentGiftingConfigData.ObjectId                      = this.GetStringValue("giftObjectId", CurrentGiftingConfigData.ObjectId);
        // No fallback is passed here, so a missing or unparsable key gives false rather than the
        // class default of true.
        CurrentGiftingConfigData.IsGiftingPopupEnabled         = this.GetBoolValue("isGiftingPopupEnabled");
        CurrentGiftingConfigData.GiftingIncentivePopupMatchesLimit      = this.GetIntValue("giftingIncentivePopupMatchesLimit", CurrentGiftingConfigData.GiftingIncentivePopupMatchesLimit);
        CurrentGiftingConfigData.GiftingIncentivePopupDismissLimit      = this.GetIntValue("giftingIncentivePopupDismissLimit", CurrentGiftingConfigData.GiftingIncentivePopupDismissLimit);
        CurrentGiftingConfigData.GiftingIncentivePopupDismissDaysLimit  = this.GetIntValue("giftingIncentivePopupDismissDaysLimit", CurrentGiftingConfigData.GiftingIncentivePopupDismissDaysLimit);
        CurrentGiftingConfigData.GiftingIncentivePopupDailyLimit        = this.GetIntValue("giftingIncentivePopupDailyLimit", CurrentGiftingConfigData.GiftingIncentivePopupDailyLimit);
        CurrentGiftingConfigData.GiftingIncentivePopupSessionLimit      = this.GetIntValue("giftingIncentivePopupSessionLimit", CurrentGiftingConfigData.GiftingIncentivePopupSessionLimit);
        CurrentGiftingConfigData.GiftingIncentivePopupLevelRequirement  = this.GetIntValue("giftingIncentivePopupLevelRequirement", CurrentGiftingConfigData.GiftingIncentivePopupLevelRequirement);
    }

    public string GetStringValue(string key, string defaultValue = "")
    {
        if (socialRowsDictionary.ContainsKey(key))
        {
            return socialRowsDictionary[key].ToString();
        }

        return defaultValue;
    }

    /// <summary>
    /// Values that Convert.ToInt32 rejects, such as "1.5" or text, return defaultValue.
    /// </summary>
    public int GetIntValue(string key, int defaultValue = 0)
    {
        if (socialRowsDictionary.ContainsKey(key))
        {
            try
            {
                return System.Convert.ToInt32(socialRowsDictionary[key]);
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }
        
        return defaultValue;
    }

    /// <summary>
    /// Convert.ToSingle uses the current culture for the decimal separator, and a non-numeric value
    /// throws FormatException.
    /// </summary>
    public float GetFloatValue(string key, float defaultValue = 0.0f)
    {
        if (socialRowsDictionary.ContainsKey(key))
        {
            return System.Convert.ToSingle(socialRowsDictionary[key]);
        }
        
        return defaultValue;
    }

    /// <summary>
    /// An empty value keeps defaultValue. bool.TryParse accepts "true" or "false" in any case, but
    /// on failure it sets boolVal to false, not to defaultValue.
    /// </summary>
    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        bool boolVal = defaultValue;
        string strVal = GetStringValue(key, string.Empty);
        if (!string.IsNullOrEmpty(strVal))
        {
            bool.TryParse(strVal, out boolVal);
        }

        return boolVal;
    }
}
