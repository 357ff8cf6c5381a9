/*
 * Reads promo flags from "promoExtraData" into a dictionary keyed by promoId and passes it once to
 * the promotions singleton's PromoExtraData.
 */
using System.Collections.Generic;

public class PromoExtraDataHandler : ConfigHandler
{
    public PromoExtraDataHandler()
    {
    }

    public override void OnConfigFileProcessed()
    {
        Dictionary<string, PromoExtraData.Info> promos = new Dictionary<string, PromoExtraData.Info>();

        List<ConfigurationRow> configRows = ConfigurationParser.GetList("promoExtraData");
        foreach (ConfigurationRow row in configRows)
        {
            string promoId = row.GetString("promoId");
            bool hasBubble = row.GetBool("hasBubble");
            bool blocksTierPromo = row.GetBool("blocksTierPromo");
            bool timeframePromo = row.GetBool("isTimeframePromo");
            bool pomPromo = row.GetBool("isPomPromo");

            // Rows with empty ids are ignored; a repeated id makes Add throw.
            if (!string.IsNullOrEmpty(promoId))
            {
                promos.Add(promoId, new PromoExtraData.Info(hasBubble, blocksTierPromo, timeframePromo, pomPromo));
            }
        }

        // Nothing is set up when the singleton does not exist or no row had an id.
        if (GolfPromotions.Instance != null && promos.Count > 0)
        {
            GolfPromotions.Instance.PromoExtraData.Setup(promos);
        }
    }
}
