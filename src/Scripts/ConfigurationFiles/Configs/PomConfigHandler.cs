/*
 * Turns two configuration lists into promo definitions and passes them to GolfPom.Instance.Setup.
 * "pomRewards" rows are read first and build one GolfPom.Promo per promoId. "pomProductsList" rows
 * then attach product items to those promos, so this order of passes is required: a product row
 * can only find a promo that an earlier reward row has created.
 */
using System.Collections.Generic;

public class PomConfigurationHandler : ConfigHandler
{
    public PomConfigurationHandler()
    {
    }

    public override void OnConfigFileProcessed()
    {
        Dictionary<string, GolfPom.Promo> promos = new Dictionary<string, GolfPom.Promo>();

        List<ConfigurationRow> configRows = ConfigurationParser.GetList("pomRewards");
        foreach (ConfigurationRow row in configRows)
        {
            string promoId = row.GetString("promoId");
            int rewardProductId = row.GetInt("rewardProductId", 0);
            int count = row.GetInt("promoBagCardsCount", 0);
            string type = row.GetString("promoBagCategory");
            string promoRewardTable = row.GetString("promoRewardTable");
            string promoRewardPage = row.GetString("promoRewardPage");

            GolfPom.Promo pomPromo = new GolfPom.Promo(promoId, rewardProductId, type, count, promoRewardPage, promoRewardTable);

            // When two reward rows share a promoId, the later row replaces the earlier promo.
            if (promos.ContainsKey(promoId))
            {
                promos[promoId] = pomPromo;
            }
            else
            {
                promos.Add(promoId, pomPromo);
            }
        }

        List<ConfigurationRow> productRows = ConfigurationParser.GetList("pomProductsList");
        foreach (ConfigurationRow row in productRows)
        {
            string promoId = row.GetString("promoId");
            int productId = row.GetInt("productId", 0);
            int productNeededQuantity = row.GetInt("productNeededQuantity", 0);
            int valueMultiplier = row.GetInt("valueMultiplier", 0);

            // Product rows whose promoId has no reward row are skipped without error.
            if (promos.ContainsKey(promoId))
            {
                promos[promoId].AddItem(productId, productNeededQuantity, valueMultiplier);
            }
        }
        
        // Setup receives every promo, including any that got no product rows.
        GolfPom.Instance.Setup(promos);
    }
}
