/*
 * Shows one timed box slot and reacts to taps on it. Setup binds a TimedBox and fills its icon,
 * price and texts; SetupStatus then lays out the look for the box's state: collected (locked, with
 * a tap-to-unlock balloon), waiting (being opened, with a timer) or ready (can be opened).
 * UpdateTextOnOpening refreshes the countdown and price from the BoxesManager's current opening.
 * Taps show the unlock popup or open a ready box. The ready particles are registered with the
 * particles manager only while the object is enabled.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using Holders;

public class UIBoxItem : MonoBehaviour
{
	[SerializeField]
    private ParticleSystem readyParticles;
	[SerializeField]
	private Text tfFooter;
	[SerializeField]
	private Text tfLocked;
	[SerializeField]
	private Text tfTimer;
	[SerializeField]
	private Text tfTapToUnlock;
	[SerializeField]
	private Image icoImage;
	[SerializeField]
	private Text tfOpenNowText;
	[SerializeField]
	private Image bg;
	[SerializeField]
	private Text tfPayToOpenButtonCostValue;

	[SerializeField]
	private UIAnimateFloating unlockBalloonAnimation;

	[SerializeField]
	private GameObject readyFeedback;
	[SerializeField]
	private Animation readyAnim;
	[SerializeField]
	private GameObject unlockedFeedback;
	[SerializeField]
	private GameObject payToOpenFeedback;
	[SerializeField]
	private GameObject LockedState;
	[SerializeField]
	private GameObject TapToUnlockBalloon;

	[Header("Colors")]
	[SerializeField]
	private Color BgColorLock = Color.white;
	[SerializeField]
	private Color BgColorOpening = Color.white;
	[SerializeField]
	private Color BgColorReady = Color.white;
	[SerializeField]
	private Color TfColorLocked = Color.white;
	[SerializeField]
	private Color TfColorReady;
	[SerializeField]
	private Color TfColorStrokeReady;
	[SerializeField]
	private Color TfColorStrokeTimer;

	/// <summary>
	/// Bound by Setup; SetupStatus and the tap handlers read it, so Setup must run first.
	/// </summary>
	private TimedBox localTimedBox;
	/// <summary>
	/// Set once an opening with time left is seen, and cleared when the box is back in the
	/// collected state.
	/// </summary>
	private bool feedbackShown;


	private TimedBox.TimedBoxState currentState;


	public void Setup(TimedBox timedBox, bool updatingForLanguage = false)
	{
		// A null box is ignored, and any previously bound box stays.
		if (timedBox == null)
			return;
		localTimedBox = timedBox;
		LockedState.SetActive(localTimedBox.state == TimedBox.TimedBoxState.collected);
		string locKey = localTimedBox.state == TimedBox.TimedBoxState.collected ? "menu_locked" : "timed_bag_open";
		tfFooter.text = LocalizationManager.Instance.GetLocaleString(locKey).ToUpper();
		tfPayToOpenButtonCostValue.text = localTimedBox.timedBoxConfig.MaxPriceToOpen().ToString();
		tfOpenNowText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();

		// The icon comes from the BoxDatabase entry keyed by the box category's name.
		icoImage.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(timedBox.timedBoxConfig.Category.ToString()).icon;

		SetupStatus(updatingForLanguage);
	}

	/// <summary>
	/// updating marks a refresh, such as a language change, and suppresses the ready sound; passing
	/// false for canShowFeedback skips the opening-feedback check.
	/// </summary>
	public void SetupStatus(bool updating = false, bool canShowFeedback = true)
	{
		unlockedFeedback.SetActive(false);
		currentState = localTimedBox.state;
		// The unlocked feedback can show only while feedbackShown is false. It flips to true once
		// an opening with time left is seen, so later refreshes keep the feedback hidden until the
		// box returns to collected.
		if (!feedbackShown && currentState != TimedBox.TimedBoxState.collected && canShowFeedback)
		{
			if (Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer() > 0)
			{
                feedbackShown = true;
			}
			if (Manager<BoxesManager>.Get().getCurrentOpeningTimedBox() == localTimedBox)
			{
				unlockedFeedback.SetActive(true);
			}
		}
		
		readyFeedback.SetActive(currentState == TimedBox.TimedBoxState.ready);
        payToOpenFeedback.SetActive(currentState == TimedBox.TimedBoxState.waiting);

        // Play and Stop are guarded by isPlaying, so a repeated refresh does not restart the
        // animation.
        if (currentState == TimedBox.TimedBoxState.ready)
        {
	        if(!readyAnim.isPlaying)
				readyAnim.Play();
        }
        else
        {
			if (readyAnim.isPlaying)
				readyAnim.Stop();
		}
        
        
        tfFooter.gameObject.SetActive(currentState != TimedBox.TimedBoxState.waiting);
        tfFooter.gameObject.SetActive(true);
		tfLocked.gameObject.SetActive(false);

		unlockBalloonAnimation.StopAnimation();
		TapToUnlockBalloon.SetActive(false);

		if (readyFeedback.activeSelf)
		{
			// The ready sound plays only when the open-box page is hidden, the main screen is
			// active and this call is not a refresh.
			if (!UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeSelf && !updating && UIManager.Instance.Get<UIMain>().isActiveAndEnabled)
	        {
				GameAudioManager.Instance.PlaySound("collect_gems");
	        }
		}

		if (currentState == TimedBox.TimedBoxState.collected)
        {
	        bg.color = BgColorLock;
			
			tfLocked.gameObject.SetActive(true);
			tfLocked.text = UIUtils.SecondsToTimeStringOnlyHours(localTimedBox.timedBoxConfig.TimeMax).ToUpper();

			TapToUnlockBalloon.SetActive(true);
            
			unlockBalloonAnimation.StartAnimation();

			tfTapToUnlock.text = LocalizationManager.Instance.GetLocaleString("timed_bag_taptounlock");

			// While a box is opening, the locked label replaces the footer and shows this box's
			// duration in hours: a timeMax of 10800 puts 3 in place of "$".
			if (Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
			{
				tfFooter.gameObject.SetActive(false);
				tfLocked.gameObject.SetActive(true);
				string locText = LocalizationManager.Instance.GetLocaleString("time_hours").ToUpper();
				tfLocked.text = locText.Replace("$", (localTimedBox.timeMax / 3600).ToString());
			}
			else
			{
				tfFooter.color = Color.white;
				// The key is built from the lowercased category, so timedCommon gives
				// "timed_bag_timedcommon".
				tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_" + localTimedBox.timedBoxConfig.Category.ToString().ToLower());
			}

			feedbackShown = false;
		}
        else if (currentState == TimedBox.TimedBoxState.ready)
        {
	        bg.color = BgColorReady;
			tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();
        }
        else if (currentState == TimedBox.TimedBoxState.waiting)
        {
	        UpdateTextOnOpening();
	        bg.color = BgColorOpening;

	        tfFooter.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Reads the BoxesManager's current opening, not this item's box. A negative timer or no
	/// opening box shows "--:--:--" and leaves the price untouched.
	/// </summary>
	public void UpdateTextOnOpening()
	{
		float timerValue = Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer();
		if (timerValue < 0 || !Manager<BoxesManager>.Get().IsThereTimedBoxOpening()) // no box opening
			tfTimer.text = "--:--:--";
		else
		{
			tfTimer.text = UIUtils.SecondsToTimeString(timerValue,"0");
			tfPayToOpenButtonCostValue.text = Manager<BoxesManager>.Get().CurrentOpeningPrice().ToString();
		}

	}

	public void StopAnimation()
    {
	    if (readyAnim.isPlaying)
		    readyAnim.Stop();
    }

	/// <summary>
	/// Collected and waiting boxes both open the unlock popup; a ready box is opened directly.
	/// </summary>
	public void OnBoxRelease()
	{
		switch (currentState)
		{
			case TimedBox.TimedBoxState.collected:
				HandleInfoRelease();
				break;
			case TimedBox.TimedBoxState.ready:
				HandleOpenCompleteBoxRelease();
                break;
			case TimedBox.TimedBoxState.waiting:
				HandleInfoRelease();
				break;
		}
	}

	private void HandleInfoRelease()
	{
        UIUnlockBoxPopup thisPopUp = UIManager.Instance.Show<UIUnlockBoxPopup>();
        // The popup is anchored at the tap-to-unlock balloon's world position.
        if(thisPopUp!=null)
		    thisPopUp.Setup(localTimedBox, TapToUnlockBalloon.transform.position);
	}

	private void HandleOpenCompleteBoxRelease()
	{
		// The box is marked as selected first because OpenTimedBox takes no argument.
		Manager<BoxesManager>.Get().currentSelectedTimedBox = localTimedBox;
		Manager<BoxesManager>.Get().OpenTimedBox();
	}

	/// <summary>
	/// Paired with OnEnable, so the ready particles stay registered under the Shop type only while
	/// this item is enabled.
	/// </summary>
	private void OnDisable()
	{
        Manager<UIParticlesManager>.Instance.UnSubscribeParticleSystem(readyParticles, ParticleType.Shop);
    }

    private void OnEnable()
	{
		Manager<UIParticlesManager>.Instance.SubscribeParticleSystem(readyParticles,ParticleType.Shop);
    }
}
