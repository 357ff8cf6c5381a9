/*
 * Runs the horizontal tier carousel on ScrollerController with a pool of three cards: the centered
 * tier plus one neighbour on each side. InitScroller filters tiers by gameplay type and challenge
 * availability, reuses or creates pool items, picks the starting index and sets drag limits.
 * Signal_OnActualItemChanged rotates the pool list as the centered index moves, calls
 * UITierItem.Setup on each card that changes tier, and then saves the position. Each frame, Update
 * scales and shifts cards by their distance from the center and fades the arrow buttons while the
 * scroller moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITiersScroller : MonoBehaviour
{
	public GameObject tierItemPrefab;
	public GameObject scrollerContent;
	public ScrollerController scrollerController;
	public Button btScrollLeft;
	public Button btScrollRight;

	/// <summary>
	/// Alpha change per second for the arrow fade.
	/// </summary>
	public float AlphaArrowSpeed = 5.0f;
	public CanvasGroup canvasBtnRight;
	public CanvasGroup canvasBtnLeft;

	/// <summary>
	/// Scale of a card one item width or more from the center; the centered card stays at 1.
	/// </summary>
	public float itemsScaleOut = 0.8f;

	private const string ppLastTierIndex = "LastTierIndex";


	/// <summary>
	/// Pool slots in use, three after InitScroller with the defaults.
	/// </summary>
	int scrollTotItems = 1;
	/// <summary>
	/// howManyItemsOnScreen is the centered slot; scrollerPlus is the number of spare slots on each
	/// side.
	/// </summary>
	int howManyItemsOnScreen = 1;
	int scrollerPlus = 1;

	List<TierConfig> scrollerEntries;

	public List<TierConfig> tierEntries
	{
		get
		{
			return scrollerEntries;
		}
	}

	/// <summary>
	/// Data index of the centered tier; -1 until the first index change after InitScroller, which
	/// also pauses Update's layout.
	/// </summary>
	int prevActualItemIdx = -1;

	int howManyItemsOnScroller;

	/// <summary>
	/// Inspector value of the controller's flag, captured on the first InitScroller so it can be
	/// restored after each rebuild turns it off.
	/// </summary>
	private bool disactivateItemsOutOfScroll;
	private bool initialized;
	private string playerPrefID;
	/// <summary>
	/// While false, the next index change is not saved; Start and Reset clear it.
	/// </summary>
	private bool scrollerInitialized;

	void Start()
	{
		if (btScrollLeft != null)
		{
			btScrollLeft.onClick.AddListener(Signal_OnLeftRelease);
		}

		if (btScrollRight != null)
		{
			btScrollRight.onClick.AddListener(Signal_OnRightRelease);
		}

	    scrollerInitialized = false;
	}

	void Update()
	{
		// Pool slot i shows data index prevActualItemIdx + i - 1. Scale comes from the slot's
		// distance to the container center in item widths, clamped to 0..1: with itemsScaleOut
		// 0.8, distance 0 gives 1 and distance 1 gives 0.8. The card is then shifted toward the
		// center by half its lost width, 0.1 item widths there.
		if (prevActualItemIdx >= 0)
		{
			RectTransform contRT = scrollerController.gameObject.GetComponent<RectTransform>();
			RectTransform gridRT = scrollerController.scrollerContent.gameObject.GetComponent<RectTransform>();

			for (int i = 0; i < scrollTotItems; i++)
			{
				var item = scrollerController.GetItemFromPool(i);
				var tr = item.transform;
				Vector3 pt0 = scrollerController.IdxToLocalPosition(prevActualItemIdx + i - 1);
				var ppt = contRT.InverseTransformPoint(gridRT.TransformPoint(pt0));
				var itScale = 1f;
				itScale = Mathf.Abs(ppt.x) / scrollerController.itemSize;
				itScale = Mathf.Clamp01(itScale);

				itScale = (1f - itemsScaleOut) * (1f - itScale) + itemsScaleOut;

				var orientation = Mathf.Sign(-ppt.x);

				tr.localPosition = pt0 + new Vector3((1f - itScale) * scrollerController.itemSize * orientation * 0.5f, 0, 0f);
				tr.localScale = Vector3.one * itScale;
			}

			UpdateButtonsState(!scrollerController.IsMoving);
		}
	}

	private void Signal_OnLeftRelease()
	{
		// Arrow presses are ignored while hosting a challenge and waiting for a match.
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
			return;
		
		GameAudioManager.Instance.PlaySound("click", false);
		scrollerController.GoToPrevious();
	}

	private void Signal_OnRightRelease()
	{
		if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
			return;

		GameAudioManager.Instance.PlaySound("click", false);
		scrollerController.GoToNext();
	}

  /// <summary>
  /// Snapping and out-of-view deactivation are off during the rebuild and restored at the end. The
  /// prefs key combines player ID, a fixed label and the selected gameplay type, so each mode
  /// remembers its own position.
  /// </summary>
  public void InitScroller(Dictionary<int, TierConfig> data, int validGameplay, int forcedIndex = -1, bool fromChallenge = false)
  {
    if (!initialized)
    {
      disactivateItemsOutOfScroll = scrollerController.disactivateItemsOutOfScroll;
      initialized = true;
    }

    playerPrefID = PlayerData.Instance.CoreDetails.Id + "_" + ppLastTierIndex + "_" +
                   GameManager.Instance.SelectedGameplayType;
    scrollerController.snappingOn = false;
    scrollerController.disactivateItemsOutOfScroll = false;
    
    prevActualItemIdx = -1;
    // 3 with the default field values.
    howManyItemsOnScroller = howManyItemsOnScreen + scrollerPlus + scrollerPlus;

    scrollerEntries = new List<TierConfig>();

    int forceToIndex = -1;
    int poolSize = scrollerController.ItemsPoolSize();

    scrollTotItems = 0;

    foreach (KeyValuePair<int, TierConfig> item in data)
    {
      // Tiers keep the dictionary's enumeration order; in challenge mode only those flagged
      // AvailableForChallenge are kept.
      bool isValid = (int)item.Value.GameplayType == validGameplay;
      if (isValid)
      {
        if (fromChallenge)
        {
          if (item.Value.AvailableForChallenge)
          {
            scrollerEntries.Add(item.Value);
          }
          continue;
        }

        scrollerEntries.Add(item.Value);
      }
    }

    int count = scrollerEntries.Count;

    // Runs to max(3, count), both to find the forced tier among all entries and to fill the first
    // three pool slots, reusing existing ones and instantiating the rest.
    for (int i =0, total = Mathf.Max(howManyItemsOnScroller, count); i <total; i++)
      {
        //get the GO from the actual items
        if (i < count)
        {
           TierConfig tier = scrollerEntries[i];
          
          if (UITiersPage.ForceToTierId >= 0 && tier.ID == UITiersPage.ForceToTierId)
          {
            forceToIndex = i;
          }
        }
        //see if there is still view available in our max items on scroller avail, amd display it
        if (i < howManyItemsOnScroller)
        {
          GameObject item;

          if (i < poolSize)
          {
            item = scrollerController.GetItemFromPool(i, true);
          }
          else
          {
		        item = Object.Instantiate (tierItemPrefab, scrollerContent.transform.localPosition, Quaternion.identity);
     		    item.name = "item_" + scrollTotItems.ToString ();
           
            item.transform.SetParent(scrollerContent.transform, false);
            
            RectTransform itemRT = item.GetComponent<RectTransform>();
            itemRT.anchoredPosition = new Vector2();
            itemRT.localScale = Vector3.one;
          }

          scrollTotItems ++;
        }
    }



    //we disable the ones that are above what we have
    for (int i = poolSize - 1; i >= count; i--)
    {
      // Detaches pool positions from count upward; a pool of 3 with 2 tiers detaches slot 2.
      scrollerController.DeattachChild(i);
    }

    scrollerController.Init(count);

    if (scrollTotItems > 0)
    {
      int idx = 0;

      // Start index priority: the tier ID in UITiersPage.ForceToTierId, then forcedIndex if above
      // 0, then 0 for challenges, then the saved index, clamped into the list.
      if (forceToIndex >= 0)
      {
        idx = forceToIndex;
      }
      else
      {
		    //force with a param
		    idx = forcedIndex > 0 ? forcedIndex : (fromChallenge ? 0 : ReadLastScrollerIdx());
      }

      idx = Mathf.Clamp(idx, 0, count - 1);
      
      // The drag range then extends 0.45 item past both ends, so 4 tiers allow -0.45 to 3.45, with
      // the upper bound never below 0.45.
      scrollerController.SetScrollActualItemIdx(idx);
      
      //idx 0 ata x = -0.5f of the actual item
      //idx 1 ata x = +0.5f of the actual item
      //una vez que tienes el centro estas a 0.5 del contenido.
      scrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, (count - 1) + 0.45f));
    }

	  scrollerController.snappingOn = true;
	  scrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScroll;

	  scrollerInitialized = true;
  }

	public void Reset()
	{
		scrollerInitialized = false;
	}

  /// <summary>
  /// Records the centered tier both as UITiersPage.ForceToTierId, which wins on the next
  /// InitScroller, and as an index under the per-mode key.
  /// </summary>
  private void SaveLastScrollerIdx()
  {
    var tier = scrollerEntries[scrollerController.GetActualItemIdx()];
    UITiersPage.ForceToTierId = tier.ID;

    PlayerPrefs.SetInt(playerPrefID, scrollerController.GetActualItemIdx());
    PlayerPrefs.Save();
  }

  private int ReadLastScrollerIdx()
  {
    return PlayerPrefs.GetInt(playerPrefID, 0);
  }

  /// <summary>
  /// On the first call, all three slots are laid out around idx. After that, only slots that scroll
  /// off are recycled. Moving left rotates the last pool entry to the front as the new left
  /// neighbour: going 5 to 4 gives it tier 3. Moving right rotates the first entry to the end:
  /// going 4 to 5 gives it tier 6. A jump of n repeats this n times.
  /// </summary>
  private void Signal_OnActualItemChanged (int idx){
		if (prevActualItemIdx < 0f)
		{
			for (int i = 0; i < howManyItemsOnScroller; i++)
			{
				int itemIdx = i;
				int realIdx = idx + i - scrollerPlus;
				GameObject item = scrollerController.GetItemFromPool(itemIdx);

				if (realIdx < 0 || realIdx >= scrollerEntries.Count)
				{
					// Slots with no tier are parked at position index -5, moved under the
					// controller's parent and deactivated.
					item.transform.localPosition = scrollerController.IdxToLocalPosition(-5);
					item.transform.SetParent(scrollerController.transform.parent, false);

          if (item.activeSelf)
					{
						item.SetActive(false);
					}
					continue;
				}
			
        item.transform.localPosition = scrollerController.IdxToLocalPosition(realIdx);

        item.GetComponent<UITierItem>().Setup(scrollerEntries[realIdx], gameObject);
        if (!item.activeSelf)
        {
					item.SetActive(true);
        }
      }
		}
		else if (prevActualItemIdx > idx)
		{
			for (int i = 0; i < prevActualItemIdx - idx; i++)
			{
				//grab the state of the "last" one to apply it to the "first" of the scroller
				GameObject item = scrollerController.GetItemFromPool(howManyItemsOnScroller - 1);
				//remove it de ultimo
				scrollerController.ItemsPool().RemoveAt(howManyItemsOnScroller-1);
				//insert el primero
				scrollerController.ItemsPool().Insert(0, item);
				//resultado: rotate 1 derecha

				int realIdx = prevActualItemIdx - i - scrollerPlus - 1;
				if (realIdx < 0 || realIdx >= scrollerEntries.Count)
				{
					item.transform.localPosition = scrollerController.IdxToLocalPosition(-5);
					item.transform.SetParent(scrollerController.transform.parent, false);

					if (item.activeSelf)
					{
						item.SetActive(false);
					}
					continue;
				}

				item.transform.localPosition = scrollerController.IdxToLocalPosition(realIdx);

				item.GetComponent<UITierItem>().Setup(scrollerEntries[realIdx], gameObject);
				if (!item.activeSelf)
				{
					item.SetActive(true);
				}

			}
		}
		else if (idx > prevActualItemIdx)
		{
			//iteramos x veces que el offset de scrolling
			for (int i = 0; i < idx - prevActualItemIdx; i++)
			{
				//sacamos el primero
				GameObject item = scrollerController.GetItemFromPool(0);
				//lo borramos de la lista
				scrollerController.ItemsPool().RemoveAt(0);
				//lo añadimos al final de la lista (para moverlo)
				scrollerController.ItemsPool().Add(item);

				int realIdx = prevActualItemIdx + i + howManyItemsOnScreen + scrollerPlus;
				if (realIdx < 0 || realIdx >= scrollerEntries.Count)
				{
					item.transform.localPosition = scrollerController.IdxToLocalPosition(-5);
					item.transform.SetParent(scrollerController.transform.parent, false);

					if (item.activeSelf)
					{
						item.SetActive(false);
					}
					continue;
				}

				item.transform.localPosition = scrollerController.IdxToLocalPosition(realIdx);

				item.GetComponent<UITierItem>().Setup(scrollerEntries[realIdx], gameObject);

				if (!item.activeSelf)
				{
					item.SetActive(true);
				}
			}
		}

		// Updated after the layout so the next call measures its offset from this index.
		prevActualItemIdx = idx;

    UpdateScrollButtonsState(idx);
    UpdateTierItemsBtnsEnabled(idx);

	  // Saving is skipped on the first change after Start or Reset.
	  if (scrollerInitialized)
	  {
		  SaveLastScrollerIdx();
	  }
	  scrollerInitialized = true;
	}

	/// <summary>
	/// Destroys content children from last to first so indices stay valid during removal.
	/// </summary>
	private void ClearScroller()
	{
		//remove all childrens to force a reset in case the search is not by default
		int childrens = scrollerContent.transform.childCount;
		for (int i = childrens - 1; i >= 0; i--)
		{
			DestroyImmediate(scrollerContent.transform.GetChild(i).gameObject);
		}

	}

	/// <summary>
	/// Left arrow hidden at the first tier, right arrow at the last.
	/// </summary>
	private void UpdateScrollButtonsState(int idx)
  {
    if (btScrollLeft != null)
    {
      btScrollLeft.gameObject.SetActive(idx > 0);
    }

    if (btScrollRight != null)
    {
			btScrollRight.gameObject.SetActive(idx < (scrollerEntries.Count - 1));
    }
  }

  /// <summary>
  /// Fades both arrows in while the scroller rests and out while it moves; the left group's alpha
  /// alone gates the change.
  /// </summary>
  private void UpdateButtonsState(bool active)
  {
    if (active)
    {
      if (canvasBtnLeft.alpha <= 1f)
      {
        canvasBtnLeft.alpha += AlphaArrowSpeed * Time.deltaTime;
        canvasBtnRight.alpha += AlphaArrowSpeed * Time.deltaTime;
      }
    }
    else if (canvasBtnLeft.alpha >= 0f)
    {
      canvasBtnLeft.alpha -= AlphaArrowSpeed * Time.deltaTime;
      canvasBtnRight.alpha -= AlphaArrowSpeed * Time.deltaTime;
    }
  }

  /// <summary>
  /// Only the card showing the centered tier gets its buttons enabled, and every card is told
  /// whether it is centered so info faces on the others flip back.
  /// </summary>
  private void UpdateTierItemsBtnsEnabled(int idx)
  {
    var poolSize = scrollerController.ItemsPool().Count;
    for (var i = poolSize - 1; i >= 0; i--)
    {
      var tierItem = scrollerController.ItemsPool()[i].GetComponent<UITierItem>();
      tierItem.BtnsEnabled = tierItem.InternalTierConfig != null && tierItem.InternalTierConfig.ID == scrollerEntries[idx].ID;
			tierItem.OnItemChanged(tierItem.InternalTierConfig != null && tierItem.InternalTierConfig.ID == scrollerEntries[idx].ID);
		}
  }
}
