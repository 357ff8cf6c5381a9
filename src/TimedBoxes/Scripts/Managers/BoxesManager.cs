/*
 * Tracks the player's box counts and the timed-box slots, turning server responses into local
 * inventory changes and open-box UI. Bag responses rebuild the box counts from scratch. Won items
 * go through ParseItemsWon, which credits them to player data and managers before the open-box
 * page shows them. A timed box becomes waiting through SendStartTimedBoxRequest and its response,
 * counts down in Update, and turns ready when the timer ends. After that, OpenTimedBox shows the
 * page and the open response frees the slot. OnTimedBoxStateChanged is raised after
 * initialisation, after a box is added by reference, and when a timer starts or ends.
 */
using UnityEngine;

public class BoxesManager : Manager<BoxesManager>   {

    /// <summary>
    /// Static, so all instances share it. InitTimedBoxes clears it when the server sends no timed
    /// bags, and nothing in this class sets it back to true. While it is false, the slot queries
    /// return false, null, 0 or -1.
    /// </summary>
    public static bool AreTimedBoxesEnabled = true;
    public static bool LogsEnabled          = false;

    // Raycast mask
    public LayerMask CardsUIBtnsLayerMask;

    private UIOpenBoxPage openBoxPage       = null;

    public System.Collections.Generic.List<TimedBox> TimedBoxesSlots = new System.Collections.Generic.List<TimedBox>();

    /// <summary>
    /// Maps box id to quantity. Each successful bag response rebuilds it.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> boxes = new System.Collections.Generic.Dictionary<int, int>();

    public event System.EventHandler OnTimedBoxStateChanged;

    private TimedBox lastTimedBoxWon    = null;
    public  TimedBox LastTimedBoxWon    { get { return lastTimedBoxWon; } set { lastTimedBoxWon = value; } }

    private bool whouldWonTimedBox      = false;
    public  bool WhouldWonTimedBox      { get { return whouldWonTimedBox; } set { whouldWonTimedBox = value; } }

    private bool haveWonTimedBox        = false;
    public  bool HaveWonTimedBox        { get { return haveWonTimedBox; } set { haveWonTimedBox = value; } }

    private TimedBox currentOpeningTimedBox = null;
    private TimedBox currentTimedBoxReady   = null;

    /// <summary>
    /// Set from outside. The open responses read it to choose the price, which slot to free, and
    /// what OpenTimedBox shows.
    /// </summary>
    public TimedBox currentSelectedTimedBox = null;

	/// <summary>
	/// One countdown shared by whichever box is opening; -1 when no timer runs.
	/// </summary>
	private float CurrentTimedBoxTimer = -1;

	/// <summary>
	/// Holds the countdown back in Update until released; -1 once released.
	/// </summary>
	private float timerDelay = -1;
	private bool TimerStarted;


	public UIOpenBoxPage OpenBoxPage {
		get {
			return openBoxPage;
		}
		set {
			openBoxPage = value;
		}
	}

	public void ResetBoxes()
	{
		boxes = new System.Collections.Generic.Dictionary<int, int>();
	}

	/// <summary>
	/// Adds to any existing count, so duplicate ids in one response sum; a negative quantity lowers
	/// the count.
	/// </summary>
	public void AddBoxes( int id , int quantity )
	{
		if(!boxes.ContainsKey(id))
		{
			boxes.Add(id, 0);
		}
        boxes[id] += quantity;
	}

    /// <summary>
    /// Opens the window of the box.
    /// </summary>
    /// <param name="category">box category</param>
    /// <param name="fromPrize">used to calculated if it should force a card or not depending in pickPrize.propertyToForce</param>
    public void OpenBox( BoxCategory category, UIOpenBoxPage.FromPrizeSituation fromPrize = UIOpenBoxPage.FromPrizeSituation.NONE )
    {
        // Configures the page through its static fields before showing it, and marks a box opened
        // this way as not timed.
        UIOpenBoxPage.IsTimedBox = false;
        UIOpenBoxPage.category = category;
        UIOpenBoxPage.FromPrize = fromPrize;

        openBoxPage = UIManager.Instance.Show<UIOpenBoxPage>();
    }

    public void OnOpenBoxResponse( golf.bag_response data )
    {
        if ( data.result == golf.bag_response.result_enum.SUCCESS )
        {
            // Clearing first means any box id missing from this response loses its entry entirely.
            ResetBoxes();

            // Add (or update) open boxes info
            for ( int i = 0; i < data.products.Count; i++ )
            {
                if ( ProductIdsMapper.ProductIsTimedBag(data.products[i].id) ||
                    ProductIdsMapper.ProductIsBag(data.products[i].id) )
                {
                    AddBoxes(data.products[i].id, data.products[i].quantity);
                }
            }
            // Add prize items to inventory
            System.Collections.Generic.List<BoxItem> itemsWon = ParseItemsWon(data.items_won);

            // The category reported is the static one set by the last OpenBox or OpenTimedBox
            // call.
            GolfAnalytics.Instance.OnChestOpened( UIOpenBoxPage.category, itemsWon);

            // If openBoxPage is active -> send prize items
            if ( openBoxPage != null && openBoxPage.gameObject.activeInHierarchy )
            {
                openBoxPage.ReceivedItems(itemsWon);
            }

            if ( GolfPom.Instance != null )
            {
                GolfPom.Instance.OnPrizesReceived(data.items_won);
            }

        }
        else
        {
            Debug.LogError("OnOpenBoxResponse - ERROR: " + data.result);
        }
    }

    /// <summary>
    /// Only credits and forwards the won items; box counts stay untouched.
    /// </summary>
    public void OnFreeChestResponse( golf.collect_free_bonus_result data )
    {
        System.Collections.Generic.List<BoxItem> itemsWon = ParseItemsWon(data.next_bonus.items_won);

        // If openBoxPage is active -> send prize items
        if ( openBoxPage != null && openBoxPage.gameObject.activeInHierarchy )
        {
            openBoxPage.ReceivedItems(itemsWon);
        }
    }

    /// <summary>
    /// Unlike the other responses, this one forwards the items whenever the page exists, even if it
    /// is inactive.
    /// </summary>
    public void OnProgressiveChestResponse( System.Collections.Generic.List<golf.item_won> items )
    {
        System.Collections.Generic.List<BoxItem> itemsWon = ParseItemsWon(items);

        // If openBoxPage is not null -> send prize items without animation
        if ( openBoxPage != null )
        {
            openBoxPage.ReceiveItemsEarlier(itemsWon);
        }
    }

    /// <summary>
    /// Credits each won item locally and returns the ones to display. Pom items are added to user
    /// products and left out of the list. Customization, ball power and club items are applied
    /// through their managers, or dropped with an error when unknown. Soft and hard currency pass
    /// through unchanged. Other types reach the list untouched because the switch has no default.
    /// </summary>
    private System.Collections.Generic.List<BoxItem> ParseItemsWon( System.Collections.Generic.List<golf.item_won> items_won )
    {
        System.Collections.Generic.List<BoxItem> itemsWon = new System.Collections.Generic.List<BoxItem>();

        for ( int i = 0; i < items_won.Count; i++ )
        {
            golf.item_won currItemWon = items_won[i];

            if ( ProductIdsMapper.ProductIsPomItem(currItemWon.items_id) )
            {
                PlayerData.Instance.UserProducts.UpdateProduct(currItemWon.items_id,
                        golf.user_info_update.type_enum.UPDATE, System.Convert.ToUInt64(currItemWon.quantity));
                continue;
            }

            BoxItem boxItem = new BoxItem(currItemWon.items_id, currItemWon.quantity, currItemWon.duplicate_id);

            switch ( boxItem.type )
            {
                case BoxItem.BoxItemType.customization:
                    CustomizationItemData boxCustomizationItem = Manager<CharacterCustomizationManager>.Instance.GetCustomizationItem(boxItem.id);
                    if ( boxCustomizationItem != null )
                    {
                        // Flag as new if not previously owned
                        boxItem.IsNew = !PlayerData.Instance.UserProducts.IsProductOwned(boxItem.id);

                        PlayerData.Instance.UserProducts.UpdateProduct(boxItem.id,
                            golf.user_info_update.type_enum.UPDATE, 1 );
                    }
                    else
                    {
                        boxItem = null;
                        Debug.LogError("OnOpenBoxResponse - IGNORE ITEM " + currItemWon.items_id);
                    }
                    break;
                case BoxItem.BoxItemType.softCurr:
                    // Treasure given where detected, no need to do here anything yet
                    break;
                case BoxItem.BoxItemType.hardCurr:
                    // Cash given where detected, no need to do here anything yet
                    break;
                case BoxItem.BoxItemType.ballPower:

                    BallPowerData ballPowerData = Manager<BallPowerManager>.Get().GetBallPower(boxItem.id);

                    if ( ballPowerData != null )
                    {
                        // Read before the quantity update, so IsNew reflects whether the player
                        // held none before this win.
                        boxItem.IsNew = ballPowerData.Quantity <= 0;
                        Manager<BallPowerManager>.Get().UpdateBallPowerQuantity(boxItem.id, boxItem.quantity);
                    }
                    else
                    {
                        boxItem = null;
                        Debug.LogError("OnOpenBoxResponse - IGNORE ITEM " + currItemWon.items_id);
                    }
                    break;
                case BoxItem.BoxItemType.clubQuantity:

                    Club clubWon = Manager<ClubsManager>.Instance.GetClubByQuantityId(boxItem.id);

                    if ( clubWon != null )
                    {
                        // Flag as new if not previously owned
                        boxItem.IsNew = clubWon.getCurrentLevel() <= 0;

                        if ( boxItem.IsNew )
                        {
                            // This way it will be flagged as 'new' when
                            // the player arrives to the club pick screen
                            PlayerData.Instance.UserProducts.OnNewItem(clubWon.ID);
                        }

                        // Level is kept at least 1 and quantity adds the amount won. Example:
                        // level 0 with quantity 0, winning 5, becomes level 1 with quantity 5.
                        Manager<ClubsManager>.Get().UpdateClubQuantity(clubWon.ID, Mathf.Max(clubWon.Level, 1), clubWon.Quantity + boxItem.quantity);
                    }
                    else
                    {
                        boxItem = null;
                        Debug.LogError("OnOpenBoxResponse - IGNORE ITEM " + currItemWon.items_id);
                    }
                    break;
            }
            if ( boxItem != null )
            {
                itemsWon.Add(boxItem);
            }
        }
        return itemsWon;
    }

    /// <summary>
    /// Sums counts of ids whose box config has the requested category; ids with no config or a
    /// non-positive count are skipped. Example: {10:2, 11:0, 12:3} with 10 and 12 in the category
    /// gives 5.
    /// </summary>
    public int GetBoxAmount( BoxCategory cat )
    {
        int amount = 0;
        var boxConfigurationHandler = ConfigurationManager.Instance.BoxesConfigs;
        foreach ( var entry in boxes )
        {
            if (entry.Value > 0 &&
                boxConfigurationHandler.GetBoxConfig(entry.Key) != null &&
                boxConfigurationHandler.GetBoxConfig(entry.Key).Category == cat )
            {
                amount += entry.Value;
            }
        }
        return amount;
    }





    /*
     * 
     *  TIMED BOX ZONE 
     * 
     */

    public void InitTimedBoxes( System.Collections.Generic.List<golf.user_timed_bag> userTimedBoxesList )
    {
        // Rebuilds four empty slots indexed 0 to 3. The server numbers slots from 1, so each bag's
        // slot minus one is its index.
        TimedBoxesSlots = new System.Collections.Generic.List<TimedBox>();
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);
        TimedBoxesSlots.Add(null);

        // The opening box is found again from waiting slots after the list is read.
        currentOpeningTimedBox = null;

        // An empty or missing list disables timed boxes and returns before the state-changed
        // event.
        if ( userTimedBoxesList == null || userTimedBoxesList.Count == 0 )
		{
            if ( LogsEnabled )
            {
                string logMessage = "[TBOX] EMPTY list";
            }
            AreTimedBoxesEnabled = false;
            return;
		}

		foreach( golf.user_timed_bag timedBag in userTimedBoxesList )
        {
            if ( LogsEnabled )
            {
                string logMessage = "[TBOX] " + timedBag.slot + " -> " + timedBag.status + " :: " + timedBag.category + " :: " + timedBag.expiration_time;
            }

            // Empty bags leave their slot null, and bags without a known config are skipped as
            // well.
            if ( timedBag.status != golf.user_timed_bag.status_enum.EMPTY )
            {
                TimedBox timedBox = new TimedBox();
                timedBox.timedBoxConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)timedBag.id);
                if(timedBox.timedBoxConfig != null)
                {
					timedBox.timeMax = timedBox.timedBoxConfig.TimeMax;
					// Maps the server status to the local enum by member name; Enum.Parse throws
					// if no member has that name.
					timedBox.state = (TimedBox.TimedBoxState)System.Enum.Parse(typeof(TimedBox.TimedBoxState), timedBag.status.ToString());
					timedBox.slotId = timedBag.slot - 1;
					// Waiting with time left starts the shared countdown, and each such bag
					// restarts it. Waiting with zero or negative time is promoted to ready.
					// Example: 120 s remaining starts a 120 s timer; 0 s makes the box ready.
					if ( timedBox.state == TimedBox.TimedBoxState.waiting && (int)timedBag.seconds_remaining > 0 )
					{
						timedBox.expirationTimeReceived = (int)timedBag.expiration_time;
						timedBox.remainingTimeReceived  = (int)timedBag.seconds_remaining;
						StartTimer(timedBox.remainingTimeReceived);
					}

					if ( timedBox.state == TimedBox.TimedBoxState.waiting && (int)timedBag.seconds_remaining <= 0 )
                    {
						timedBox.expirationTimeReceived = (int)timedBag.expiration_time;
						timedBox.remainingTimeReceived = (int)timedBag.seconds_remaining;
						timedBox.state = TimedBox.TimedBoxState.ready;
                    }


					TimedBoxesSlots[timedBag.slot-1] = timedBox;
                }
            }
        }

		// Caches the first waiting slot, if any, as the opening box.
		IsThereTimedBoxOpening();

		if ( OnTimedBoxStateChanged != null )
		{
			OnTimedBoxStateChanged(this, null);
		}

	}
	
	public bool IsTimedBoxBarEnabled()
	{
		return true;
	}

	public  TimedBox GetTutorialTimedBox()
	{
		if (!AreTimedBoxesEnabled)
		{
			return null;
		}
		for ( int i=0; i< TimedBoxesSlots.Count; i++ )
		{
			TimedBox timedBox = TimedBoxesSlots[i];
			// Slots filled by InitTimedBoxes or by the bag overload of AddTimedBoxInSlot always
			// have a config.
			if(timedBox != null && timedBox.timedBoxConfig.Category == BoxCategory.tutorial )
			{
				return timedBox;
			}
		}

		return null;
	}

    public bool CheckFreeSlots()
    {
		if ( !AreTimedBoxesEnabled )
		{
			return false;
		}
		for ( int i=0; i< TimedBoxesSlots.Count; i++ )
        {
            if ( TimedBoxesSlots[i] == null )
            {
                return true;
            }
        }
        return false;
	}
	public bool ReadyTimedBoxIsPresent()
	{
		if ( !AreTimedBoxesEnabled )
		{
			return false;
		}
		for ( int i=0; i< TimedBoxesSlots.Count; i++ )
		{
			if ( TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.ready )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the lowest-index empty slot, records the box as the last won, and raises the event.
	/// Returns false without changes when every slot is full.
	/// </summary>
	public bool AddTimedBoxInSlot(TimedBox tBox)
    {
        for ( int i=0; i< TimedBoxesSlots.Count; i++ )
        {
            if ( TimedBoxesSlots[i] == null )
            {
                TimedBoxesSlots[i] = tBox;
                tBox.slotId = i;
                lastTimedBoxWon = tBox;
				if ( OnTimedBoxStateChanged != null )
				{
					OnTimedBoxStateChanged(this, null);
				}
				return true;
            }
        }
		return false;
	}
	/// <summary>
	/// Writes into the server's 1-based slot, replacing whatever is there, and raises no event.
	/// Returns false when the config is unknown.
	/// </summary>
	public bool AddTimedBoxInSlot(golf.user_timed_bag timedBoxInfo)
	{
		TimedBox timedBox = new TimedBox();
		timedBox.timedBoxConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)timedBoxInfo.id);
		if(timedBox.timedBoxConfig != null)
		{
			timedBox.timeMax = timedBox.timedBoxConfig.TimeMax;
			timedBox.state = (TimedBox.TimedBoxState)System.Enum.Parse(typeof(TimedBox.TimedBoxState), timedBoxInfo.status.ToString());
			timedBox.slotId = timedBoxInfo.slot - 1;
			TimedBoxesSlots[timedBoxInfo.slot-1] = timedBox;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the opening and ready caches when they point at this slot's box, so the getters
	/// search again; the selection is cleared as well.
	/// </summary>
	public void RemoveTimedBoxFromSlot( TimedBox tBox )
    {
        if ( LogsEnabled )
            Debug.Log("RemoveTimedBoxFromSlot " + tBox.slotId);

        if ( currentOpeningTimedBox == TimedBoxesSlots[tBox.slotId])
        {
            currentOpeningTimedBox = null;
        }
        if ( currentTimedBoxReady == TimedBoxesSlots[tBox.slotId])
        {
            currentTimedBoxReady = null;
        }
        TimedBoxesSlots[tBox.slotId] = null;
        currentSelectedTimedBox = null;
    }
	/// <summary>
	/// A repeat request for the box already opening is ignored. Otherwise the box is recorded as
	/// opening before the request, so ReceivedStartTimedBoxResponse knows which box to update.
	/// </summary>
	public void SendStartTimedBoxRequest( TimedBox slot )
	{
        if ( slot == currentOpeningTimedBox )
        {
            return;
        }

        currentOpeningTimedBox = slot;

		if ( TimedBoxesSlots[slot.slotId] != null )
		{
			OnTimedBagRequest.SendStartTimer(slot.slotId + 1 );
		}
	}

    /// <summary>
    /// The slot index becomes the server's 1-based number, and input is blocked briefly while the
    /// response is awaited.
    /// </summary>
    public void SendOpenWaitingTimedBoxRequest( int slotId )
    {
		if ( TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)) )
		{
			GolfAnalytics.Instance.OnTutorialTimedBagPayToOpen();
		}

		OnTimedBagRequest.SendOpenBagForCash(slotId + 1);

		StartCoroutine(TimedInputBlocking());
	}

	/// <summary>
	/// Shows the blocking popup for at most 2 seconds of frame time, hiding it early once the
	/// open-box page is active in the scene.
	/// </summary>
	private System.Collections.IEnumerator TimedInputBlocking()
	{
		UIManager.Instance.Show<UIInputBlockingPopup>();
		float cd = 2f;

		while ( cd>0 )
		{
			if (UIManager.Instance.IsActiveInScene<UIOpenBoxPage>())
			{
				UIManager.Instance.Hide<UIInputBlockingPopup>();
				yield break;
			}
			cd -= Time.deltaTime;
			yield return null;
		}

		UIManager.Instance.Hide<UIInputBlockingPopup>();
	}


	/// <summary>
	/// On success, charges hard currency and opens the page. A waiting box pays its remaining-time
	/// price; any other state pays the config's max price. With no selected box, nothing happens.
	/// </summary>
	public void ReceivedOpenWaitingTimedBoxResponse ( golf.open_timed_bag_for_product_response response )
    {
        if ( response.result == golf.open_timed_bag_for_product_response.result_enum.SUCCESS )
        {
            // Remove currencies
            if ( currentSelectedTimedBox != null )
            {
                // The timed box was waiting for timer (pay amount)
                //  or has been finished -> pay amount set
                if ( currentSelectedTimedBox.state == TimedBox.TimedBoxState.waiting )
                {
                    // The price is taken before StopTimer, which resets the countdown to -1 and
                    // marks the box ready.
                    PlayerData.Instance.CurrenciesData.SpendHardCurrency(CurrentOpeningPrice());
                    StopTimer();
                    OpenTimedBox();
                }
                else
                {
                    PlayerData.Instance.CurrenciesData.SpendHardCurrency(currentSelectedTimedBox.timedBoxConfig.MaxPriceToOpen());
                    OpenTimedBox();
                }
            }
        }
        else
        {
            Debug.LogError("ReceivedOpenWaitingTimedBoxResponse ERROR: " + response.result);
        }
    }
	
    /// <summary>
    /// The selected box's slot is freed and items are credited even when the page is gone.
    /// </summary>
    public void ReceivedOpenTimedBoxResponse ( golf.open_timed_bag_for_slot_response response )
    {
        if ( response.result == golf.open_timed_bag_for_slot_response.result_enum.SUCCESS )
        {
            // Free the timed box slot
            RemoveTimedBoxFromSlot(currentSelectedTimedBox);

            // Add prize items to inventory
            System.Collections.Generic.List<BoxItem> itemsWon = ParseItemsWon(response.items_won);

            // Received the result -> show result
            if ( openBoxPage != null && openBoxPage.gameObject.activeInHierarchy )
            {
                openBoxPage.ReceivedItems(itemsWon);
            }
            else
            {
                // The open page has been closed (and probably died) while the NETWORK request was on the fly.
            }
        }
        else
        {
            Debug.LogError("ReceivedOpen ERROR: " + response.result);
        }
	}
	
	/// <summary>
	/// Takes the expiry and remaining seconds from the first bag in the response, starts the shared
	/// countdown, and marks the opening box waiting. On failure the opening reference is cleared,
	/// so the same box can be requested again.
	/// </summary>
	public void ReceivedStartTimedBoxResponse ( golf.start_timed_bag_for_slot_response response )
    {
		if ( response.result == golf.start_timed_bag_for_slot_response.result_enum.SUCCESS && currentOpeningTimedBox != null )
		{
			currentOpeningTimedBox.expirationTimeReceived = (int)response.user_timed_bags[0].expiration_time;
			currentOpeningTimedBox.remainingTimeReceived = (int)response.user_timed_bags[0].seconds_remaining;

			StartTimer(currentOpeningTimedBox.remainingTimeReceived);
			currentOpeningTimedBox.state = TimedBox.TimedBoxState.waiting;

			GameAudioManager.Instance.PlaySound("reward_money_in", false);

			if ( OnTimedBoxStateChanged != null )
			{
				OnTimedBoxStateChanged(this, null);
			}
		}
		else
		{
			currentOpeningTimedBox = null;
		}
	}

	/// <summary>
	/// Searches for the first waiting slot only when none is cached, and can still return null.
	/// </summary>
	public TimedBox getCurrentOpeningTimedBox()
	{
		if ( currentOpeningTimedBox == null )
		{
			IsThereTimedBoxOpening();
		}

		return currentOpeningTimedBox;
	}

	/// <summary>
	/// Same lazy search, for the first ready slot.
	/// </summary>
	public TimedBox getCurrentReadyTimedBox()
	{
		if ( currentTimedBoxReady == null )
		{
			IsThereTimedBoxReady();
		}

		return currentTimedBoxReady;
	}

	/// <summary>
	/// Caches the first waiting box in slot order. When none is waiting, the existing cache is left
	/// as it was.
	/// </summary>
	public bool IsThereTimedBoxOpening()
    {
		if ( !AreTimedBoxesEnabled || TimedBoxesSlots == null )
		{
			return false;
		}

		for ( int i = 0; i< TimedBoxesSlots.Count; i++ )
        {
            if ( TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.waiting )
            {
                currentOpeningTimedBox = TimedBoxesSlots[i];
                return true;
            }
        }
        return false;
    }
	public int FullSlotsNumber()
	{
		if ( !AreTimedBoxesEnabled || TimedBoxesSlots == null )
		{
			return 0;
		}

		int count = 0;

		for ( int i = 0; i < TimedBoxesSlots.Count; i++ )
		{
			if ( TimedBoxesSlots[i] != null )
			{
				count++;
			}
		}

		return count;
	}
	public bool IsThereTimedBoxReady()
	{
		if ( !AreTimedBoxesEnabled || TimedBoxesSlots == null )
		{
			return false;
		}

		for ( int i=0; i< TimedBoxesSlots.Count; i++ )
		{
			if ( TimedBoxesSlots[i] != null && TimedBoxesSlots[i].state == TimedBox.TimedBoxState.ready )
			{
				currentTimedBoxReady = TimedBoxesSlots[i];
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the countdown plus one second while it runs, otherwise -1. Example: 59.4 left
	/// returns 60.4.
	/// </summary>
	public float TimeToOpeningTimedBox ()
    {
		if ( !AreTimedBoxesEnabled || TimedBoxesSlots == null )
		{
			return -1;
		}

		float time = -1f;
        if (CurrentTimedBoxTimer > 0)
        {
            time = CurrentTimedBoxTimer + 1f;
        }

        return time;
    }

	public float CurrentOpeningTimedBoxTimer()
	{
		return CurrentTimedBoxTimer;
	}

	/// <summary>
	/// Rounds up remaining seconds times OpenPricePerTime divided by TimePerPrice. Example: 90 s
	/// left at 1 per 60 s gives ceil(1.5) = 2.
	/// </summary>
	public int CurrentOpeningPrice()
	{
		return Mathf.CeilToInt(CurrentTimedBoxTimer * currentOpeningTimedBox.timedBoxConfig.OpenPricePerTime / currentOpeningTimedBox.timedBoxConfig.TimePerPrice);
	}

	/// <summary>
	/// Starting replaces any countdown already running.
	/// </summary>
	private void StartTimer ( int seconds)
    {
        if ( LogsEnabled )
            Debug.Log("startTimer " + seconds);

		TimerStarted = true;

		timerDelay = Time.deltaTime + 1;
		CurrentTimedBoxTimer = seconds;
	}

	/// <summary>
	/// Clears the countdown and marks the opening box ready, searching for a waiting box if none is
	/// cached. The event fires only when such a box exists.
	/// </summary>
	private void TimerEnded()
    {
        if ( LogsEnabled )
            Debug.Log("timerEnded");

        TimerStarted = false;
		CurrentTimedBoxTimer = -1;

		TimedBox cOpeningTimedBox = getCurrentOpeningTimedBox();
        if ( cOpeningTimedBox != null)
        {
            cOpeningTimedBox.state = TimedBox.TimedBoxState.ready;
            if ( OnTimedBoxStateChanged != null )
            {
                OnTimedBoxStateChanged(this, null);
            }
        }
    }

	public void StopTimer()
	{
		TimerEnded();
	}

    /// <summary>
    /// Requires currentSelectedTimedBox to be set. Passes its category and config to the page
    /// through static fields and shows the input-blocking popup before the page.
    /// </summary>
    public void OpenTimedBox()
    {
        UIOpenBoxPage.IsTimedBox = true;
		UIOpenBoxPage.category = currentSelectedTimedBox.timedBoxConfig.Category;
		UIOpenBoxPage.timedBoxConfigRef = currentSelectedTimedBox.timedBoxConfig;
        UIManager.Instance.Show<UIInputBlockingPopup>();
        openBoxPage = UIManager.Instance.Show<UIOpenBoxPage>();
    }

	/// <summary>
	/// Once released from the start delay, each frame subtracts elapsed time. The timer ends at or
	/// below 1 second rather than 0; from 120 s, it ends after about 119 s of frames.
	/// </summary>
	private void Update()
	{
		if ( TimerStarted )
		{
			if ( timerDelay > 0 && Time.time >= timerDelay )
			{
				timerDelay = -1;
			}

			if ( timerDelay > 0 )
			{
				return;
			}

			CurrentTimedBoxTimer -= Time.deltaTime;

			if ( CurrentTimedBoxTimer <= 1f )
			{
				TimerEnded();
			}
		}
	}
}
