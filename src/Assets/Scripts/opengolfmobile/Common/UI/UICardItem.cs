/*
 * Switches a card preview between a VIP look, a premium look and a plain look with neither effect,
 * and turns all its particle objects on or off together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UICardItem : MonoBehaviour
{
	[SerializeField]
	private GameObject VipEffect;

	[SerializeField]
	private GameObject PremiumEffect;

	[SerializeField]
	private List<GameObject> particleSystems;

	public void SetAllParticles(bool active)
	{
		foreach (GameObject particles in particleSystems)
		{
			particles.SetActive(active);
		}
	}

	/// <summary>
	/// Each effect is toggled only when its active state differs from the target.
	/// </summary>
	public void SetVipEffect()
	{
		if (!VipEffect.activeSelf)
		{
			VipEffect.SetActive(true);
		}
		if (PremiumEffect.activeSelf)
		{
			PremiumEffect.SetActive(false);
		}
	}

	public void SetPremiumEffect()
	{
		if (VipEffect.activeSelf)
		{
			VipEffect.SetActive(false);
		}
		if (!PremiumEffect.activeSelf)
		{
			PremiumEffect.SetActive(true);
		}
	}

	public void SetCommonEffect()
	{
		if (VipEffect.activeSelf)
		{
			VipEffect.SetActive(false);
		}
		if (PremiumEffect.activeSelf)
		{
			PremiumEffect.SetActive(false);
		}
	}
}
