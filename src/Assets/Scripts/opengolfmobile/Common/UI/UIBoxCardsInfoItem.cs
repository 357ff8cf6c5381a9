/*
 * Fills a box-contents row with card previews. Setup takes the VIP or premium card count from a
 * BoxConfig, spawns one card per placeholder up to that count, lights the matching particle
 * object, and sets the amount and localized description. DestroyCards removes the spawned cards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBoxCardsInfoItem : MonoBehaviour
{
	public static Color[] cardColors = new Color[] {
		new Color(0f / 255f,   0f / 255f,   0f / 255f, 0f / 255f),
		new Color(142f / 255f, 224f / 255f, 254f / 255f),
		new Color(253f / 255f, 220f / 255f,   0f / 255f)
	};

	public UICardItem cardItemPrefab;
    public List<Transform> cardsPlaceHolders;
	public Text tfAmount;
	public Text tfDesc;

	[SerializeField]
	private GameObject[] ParticleSystemByCount;

	private List<UICardItem> cards;


	public void Setup(BoxConfig data, bool vip)
	{
		// Starts a new list, so cards from an earlier Setup are no longer tracked by DestroyCards.
		cards = new List<UICardItem>();
		int amount = vip ? data.VipCards : data.PremiumCards;

        // Cards beyond the number of placeholders are not spawned: with 5 cards and 3
        // placeholders, 3 appear, but the amount text still reads "x5".
        for (int i = 0; i < cardsPlaceHolders.Count; i++)
        {
            if (i < amount)
            {
                UICardItem thisItem = Instantiate(cardItemPrefab,cardsPlaceHolders[i]);
                thisItem.transform.localPosition = Vector3.zero;
                if (vip)
                {
                    thisItem.SetVipEffect();
                }
                else
                {
                    thisItem.SetPremiumEffect();
                }
                thisItem.SetAllParticles(false);
                cards.Add(thisItem);
            }
        }
		if (ParticleSystemByCount != null)
		{
			int numberOfParticles = ParticleSystemByCount.Length;
			for (int i = 0; i < numberOfParticles; i++)
			{
				if (ParticleSystemByCount[i] != null)
				{
					// Only the entry at index amount - 1 is enabled, so 3 cards light entry 2; an
					// amount of 0 turns all of them off.
					ParticleSystemByCount[i].SetActive(i == amount - 1);
				}
			}
		}
		tfAmount.text = ("x" + amount);

        // Builds keys such as "card_vip_singular" for one VIP card or "card_premium_plural" for
        // three premium cards.
        string descLocText = "card_" + ((vip ? "vip_" : "premium_") + ((amount == 1) ? "singular" : "plural"));
        string descText = LocalizationManager.Instance.GetLocaleString(descLocText);
        tfDesc.text = descText;
    }

    public void DestroyCards()
    {
	    if (cards == null)
		    return;
	    for (int i = 0; i < cards.Count; i++)
	    {
		    Destroy(cards[i].gameObject);
		    cards[i] = null;
	    }
	    cards.Clear();
    }
}
