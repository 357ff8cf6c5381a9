/*
 * Drives one slot of a progressive reward strip. Setup picks the slot's starting state from where
 * the current prize sits and fills its icon and texts, and Animate later starts the
 * Disabled-to-Idle or Idle-to-Collected animation when the prize moves. Update polls the animator
 * each frame until the target animator state is reached, then commits currentState; after
 * collecting, it hands bag prizes to the box manager and tells the free-coins popup that the
 * animation ended. Currency prizes are credited to the player when the collect animation starts.
 * Greyscale shading uses per-instance copies of the images' materials, created on first use.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using golf;

public class ProgressiveRewardAdContent : MonoBehaviour
{
	/// <summary>
	/// Idle is the slot that can be collected now, Collected slots lie before it and Disabled slots
	/// after it.
	/// </summary>
	public enum State { Idle, Collected, Disabled };
	/// <summary>
	/// Which animation Update is waiting on; Stop means none, and a collect press is only accepted
	/// while it is Stop.
	/// </summary>
	public enum AnimatedTransition { Stop, IdleToCollected, DisabledToIdle };

	public Text LogoNumber;
	public Image PrizeIcon;
	public Text AmountText;
	public Text DescriptionText;

	/// <summary>
	/// Their materials are cloned and driven through the "_EffectAmount" float; Disabled uses level
	/// 1, while Idle and Collected use 0.
	/// </summary>
	public Image[] GrayScaleMatsImages;

	public Text CollectText;
	public Text FreeText;
	public Text CollectedText;

	public GameObject shineEffect;
	public Animator animator;

	public ParticleSystem collectFxPrefab;
	public GameObject collectFxPlaceholder;
	public ParticleSystem resetFxPrefab;
	public GameObject resetFxPlaceholder;

	public Image videoIcon;

	/// <summary>
	/// Set by SetItemData; its items_id decides whether collecting credits currency or opens a box.
	/// </summary>
	item_won myPrizeItem;

	/// <summary>
	/// Handed in by Animate and passed to the box manager when a bag prize finishes collecting.
	/// </summary>
	List<item_won> wonItems;

	/// <summary>
	/// Per-instance material copies, null until SetGreyscaleLevel first runs.
	/// </summary>
	Material[] grayScaleMats;

	State currentState;

	AnimatedTransition currentTransition;

	ParticleSystem collectFxParticleSystem;

	ParticleSystem resetFxParticleSystem;

	/// <summary>
	/// Cached in Setup; it receives collect requests and the end-of-animation notice.
	/// </summary>
	UIFreeCoinsPopup freeCoinsPopupRef;

	float transitionStartTime = -1f;


	/// <summary>
	/// prizePosition is 1-based and positionIdx is 0-based, so the slot at prizePosition - 1 is the
	/// current one. For example, prizePosition 3 makes index 2 Idle, indexes 0 and 1 Collected, and
	/// index 3 onward Disabled.
	/// </summary>
	public void Setup(int prizePosition, int positionIdx, item_won thisItemData, int thisPrizeTypeOccurrence, bool showResetParticles = false)
	{
		freeCoinsPopupRef = UIManager.Instance.Get<UIFreeCoinsPopup>();

		if (prizePosition - 1 == positionIdx)
		{
			SetState(State.Idle);
		}
		else if (prizePosition - 1 < positionIdx)
		{
			SetState(State.Disabled);
		}
		else
		{
			SetState(State.Collected);
		}

		SetItemData(positionIdx, thisItemData, thisPrizeTypeOccurrence);

		// Reset particles are spawned only on request and kept, so Destroy can remove them.
		if (showResetParticles && resetFxPrefab != null)
		{
			resetFxParticleSystem = Instantiate(resetFxPrefab, resetFxPlaceholder.transform);
			resetFxParticleSystem.transform.localPosition = Vector3.zero;
			resetFxParticleSystem.transform.localRotation = Quaternion.identity;
		}
	}


	public State GetCurrentState()
	{
		return currentState;
	}


	/// <summary>
	/// Uses the same position rule as Setup but acts only on a change: a Disabled slot that has
	/// become current starts enabling, and an Idle slot the prize has moved past starts collecting.
	/// Any other combination leaves the slot as it is. currentState changes later, in Update, once
	/// the animator arrives.
	/// </summary>
	public void Animate(int prizePosition, int positionIdx, List<item_won> wonItems)
	{
		this.wonItems = wonItems;

		if(currentState == State.Disabled && prizePosition - 1 == positionIdx)
        {
			animator.Play("Enabling");
			// The video icon switches to its active sprite at the start of enabling, not at its
			// end.
			videoIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_VideoAdsOn");
			currentTransition = AnimatedTransition.DisabledToIdle;
			transitionStartTime = TimeManager.time;
        }
		else if(currentState == State.Idle && prizePosition - 1 > positionIdx)
        {
			animator.Play("Collecting");

			if (shineEffect != null)
			{
				shineEffect.SetActive(false);
			}

			currentTransition = AnimatedTransition.IdleToCollected;
			// Currency is credited here, at the start of the animation, while bag prizes wait for
			// CollectFeedbackEnd.
			CollectFeedbackStart();

			transitionStartTime = TimeManager.time;
		}
	}


	/// <summary>
	/// Removes only the spawned particle objects, not this component; the single-argument calls
	/// inside resolve to UnityEngine.Object.Destroy.
	/// </summary>
	public void Destroy()
	{
		if (collectFxParticleSystem != null)
		{
			Destroy(collectFxParticleSystem.gameObject);
		}

		if (resetFxParticleSystem != null)
		{
			Destroy(resetFxParticleSystem.gameObject);
		}
	}


	void CollectFeedbackStart()
	{
		GameAudioManager.Instance.PlaySound("menu_button_collect", false);

		// The collect effect is created once and replayed on later collects.
		if (collectFxParticleSystem == null)
		{
			collectFxParticleSystem = Instantiate(collectFxPrefab, collectFxPlaceholder.transform);
			collectFxParticleSystem.transform.localPosition = Vector3.zero;
			collectFxParticleSystem.transform.localRotation = Quaternion.identity;
		}

		collectFxParticleSystem.Play();

		if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id) || ProductIdsMapper.ProductIsSoftCurrency(myPrizeItem.items_id))
		{
			if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id))
			{
				// The balance is read before crediting, so the feedback receives the old amount
				// together with the quantity.
				int hardCurrency = (int)PlayerData.Instance.CurrenciesData.HardCurrency;
				UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(hardCurrency, myPrizeItem.quantity, UICurrency.CurrencyTypes.Hard, collectFxPlaceholder.transform.position, false);

				PlayerData.Instance.CurrenciesData.AddHardCurrency(myPrizeItem.quantity);
			}
			else
			{
				int softCurrency = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
				UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(softCurrency, myPrizeItem.quantity, UICurrency.CurrencyTypes.Soft, collectFxPlaceholder.transform.position, false);

				PlayerData.Instance.CurrenciesData.AddSoftCurrency(myPrizeItem.quantity);
			}

			// Asks every receiver under the UI manager to refresh; DontRequireReceiver keeps
			// objects without an UpdateInterface method from raising errors.
			UIManager.Instance.BroadcastMessage("UpdateInterface", SendMessageOptions.DontRequireReceiver);
		}
	}


	/// <summary>
	/// Runs from Update once the Collected animator state is reached. Bag prizes open a box only
	/// when Animate supplied a non-empty wonItems list; the popup is notified in every case.
	/// </summary>
	void CollectFeedbackEnd()
	{
		if (ProductIdsMapper.ProductIsTimedBag(myPrizeItem.items_id) || ProductIdsMapper.ProductIsBag(myPrizeItem.items_id))
		{
			if (wonItems != null && wonItems.Count > 0)
			{
				UIManager.Instance.Hide<UIFreeCoinsPopup>();
				Manager<BoxesManager>.Instance.OpenBox(BoxCategory.timedCommon, UIOpenBoxPage.FromPrizeSituation.ProgressiveReward);
				Manager<BoxesManager>.Instance.OnProgressiveChestResponse(wonItems);
			}
		}
		
		freeCoinsPopupRef.OnProgressiveRewardCollectAnimationEnded();
	}


	/// <summary>
	/// Polls animator layer 0 each frame, and does nothing while currentTransition is Stop.
	/// </summary>
	void Update()
	{
		if(currentTransition == AnimatedTransition.IdleToCollected)
        {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Collected"))
			{
                currentState = State.Collected;
                // Cleared before CollectFeedbackEnd so that this branch runs once per collect.
                currentTransition = AnimatedTransition.Stop;

				CollectFeedbackEnd();
			}
		}
		else if (currentTransition == AnimatedTransition.DisabledToIdle)
		{
			AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo(0);

			if (animatorState.IsName("Idle"))
			{
				currentState = State.Idle;

				if (shineEffect != null)
				{
					shineEffect.SetActive(true);
				}

				currentTransition = AnimatedTransition.Stop;

				SetGreyscaleLevel(0.0f);
			}
			else if(animatorState.IsName("Enabling"))
            {
				// Fades the grey out while enabling plays: at normalizedTime 0.25 the level is
				// 0.75.
				SetGreyscaleLevel(1f - animatorState.normalizedTime);
			}
		}

	}

	public void Signal_OnCollectRelease()
	{
		// Ignores presses unless this is the current slot and no transition is running, so a slot
		// is not collected again mid-animation.
		if (currentState != State.Idle || currentTransition != AnimatedTransition.Stop)
		{
			return;
		}

		freeCoinsPopupRef.CollectProgressiveReward();
	}


	/// <summary>
	/// Jumps straight to a state's final look with no transition. Resetting currentTransition to
	/// Stop means any animation Update was waiting on is abandoned.
	/// </summary>
	void SetState(State state)
	{
		currentState = state;

		switch (currentState)
		{
			case State.Idle:
				animator.Play("Idle");

				videoIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_VideoAdsOn");
				SetGreyscaleLevel(0f);

				if (shineEffect != null)
				{
					shineEffect.SetActive(true);
				}
				break;

			case State.Disabled:
				animator.Play("Disabled");

				videoIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_VideoAds");
				SetGreyscaleLevel(1f);

				if (shineEffect != null)
				{
					shineEffect.SetActive(false);
				}
				break;

			case State.Collected:
				animator.Play("Collected");
				SetGreyscaleLevel(0f);

				if (shineEffect != null)
				{
					shineEffect.SetActive(false);
				}
				break;
		}

		currentTransition = AnimatedTransition.Stop;
	}


	void SetItemData(int positionIdx, item_won thisItemData, int thisPrizeTypeOccurrence)
	{
		myPrizeItem = thisItemData;

		// Shows the 1-based slot number: positionIdx 0 displays "1".
		LogoNumber.text = (positionIdx + 1).ToString();
		AmountText.text = "x" + myPrizeItem.quantity;

		CollectText.text = LocalizationManager.Instance.GetLocaleString("video_ads_progressive_btn_title");
		FreeText.text = LocalizationManager.Instance.GetLocaleString("ads_career_bt_confirm");
		CollectedText.text = LocalizationManager.Instance.GetLocaleString("video_ads_progressive_btn_collected");

		if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id))
		{
			DescriptionText.gameObject.SetActive(false);

			// Picks a sprite variant by how often this prize type occurred: occurrence 0 gives
			// "sp_HardCurrency_1" and occurrence 2 gives "sp_HardCurrency_3". Math.Max keeps the
			// suffix from going negative.
			int suffix = Math.Max(thisPrizeTypeOccurrence + 1, 0);
			Sprite thisCurrencyIcon = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_HardCurrency_" + suffix);
			// Falls back to the first variant when the lookup returns null; the soft-currency
			// branch below does the same.
			PrizeIcon.sprite = thisCurrencyIcon ?? DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_HardCurrency_1");
			PrizeIcon.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
		else if (ProductIdsMapper.ProductIsSoftCurrency(myPrizeItem.items_id))
		{
			DescriptionText.gameObject.SetActive(false);

			int suffix = Math.Max(thisPrizeTypeOccurrence + 1, 0);
			Sprite thisCurrencyIcon = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_SoftCurrency_" + suffix);
			PrizeIcon.sprite = thisCurrencyIcon ?? DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_SoftCurrency_1");
			PrizeIcon.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		else
		{
			DescriptionText.gameObject.SetActive(true);
			DescriptionText.text = LocalizationManager.Instance.GetLocaleString("video_ads_bag_open_immediately");

			// Lifts the amount by a third of the description's height, relative to its current
			// position; a 60-unit description raises it 20 units.
			AmountText.rectTransform.anchoredPosition = new Vector2(AmountText.rectTransform.anchoredPosition.x, AmountText.rectTransform.anchoredPosition.y + (DescriptionText.rectTransform.rect.height / 3));

			Sprite thisCurrencyIcon = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
			PrizeIcon.sprite = thisCurrencyIcon;
			PrizeIcon.rectTransform.localScale = Vector3.one;
		}
	}

    /// <summary>
    /// On first use, clones each image's material and assigns the copy back, so setting
    /// "_EffectAmount" changes only this slot and not other users of the shared material.
    /// </summary>
    private void SetGreyscaleLevel(float level)
    {
		if(grayScaleMats == null)
        {
			grayScaleMats = new Material[GrayScaleMatsImages.Length];
			for (int i = 0; i < GrayScaleMatsImages.Length; i++)
			{
				Material thisMatInstance = Instantiate(GrayScaleMatsImages[i].material);
				GrayScaleMatsImages[i].material = thisMatInstance;
				grayScaleMats[i] = thisMatInstance;
			}
		}
		
        for (int i = 0; i < grayScaleMats.Length; i++)
        {
			grayScaleMats[i].SetFloat("_EffectAmount", level);

		}
	}
}
