/*
 * Runs a customization screen with two switchable sections, clubs and effects, each shown in its
 * own scroller whose areas come from configuration lists that CreateScroller rebuilds on every
 * show. InvokeShowStart sets up the header, footer, pool and listeners, fills the equipped-club
 * and equipped-item slots, and activates the opening tab's section. It then either jumps to the
 * area remembered in the static AreaToBeShownAtStartUp or scrolls to the tab's first area after a
 * frame. The signal methods switch tabs or move one area to the top, with currentlyFirst holding a
 * hash of the top area's name so that repeats are skipped. Tab badges show new-item and upgrade
 * counts, and Update fades the selected section's scrollbar in while its content moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Math;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizationTabsPage : UIPage
{
	#region Inspector Variables
	/// <summary>
	/// One entry per tab, found by GetByTab through tabType; the list must not be empty, since
	/// GetByTab falls back to entry 0.
	/// </summary>
	[SerializeField] private List<CustomizationSectionsData> sectionsData;
	[HeaderAttribute("Your Bag Section")]
	[SerializeField] private RectTransform TabsSelectorTransform;
	/// <summary>
	/// Slot i shows the club for (TerrainType)i, as UpdateEquippedClubs casts the index directly.
	/// </summary>
	[SerializeField] private List<UIClubItem> EquippedClubs;
	[SerializeField] private GameObject EquippedClubsGO;
	/// <summary>
	/// Slot i is filled with the equipped item whose type ID equals typeIds[i].
	/// </summary>
	[SerializeField] private List<UICustomizationItem> EquippedItems;
	[SerializeField] private GameObject EquippedItemsGo;
	[SerializeField] private Text ClubsText;
	[SerializeField] private Text BallsText;
	[SerializeField] private Text YourBagText;
	[SerializeField] private UIClubItem UIClubItemPrefab;
	#endregion
	
	#region Inspector variables

	[SerializeField] private Color SelectedColor = Color.white;
	[SerializeField] private Color UnSelectedColor = Color.white;
	[SerializeField] private float EnterAnimationOffset = 150f;
	[SerializeField] private float EnterAnimationTime = 0.3f;
	[SerializeField] private VerticalLayoutGroup layoutGroupClubs;
	[SerializeField] private VerticalLayoutGroup layoutGroupEffects;

	#endregion

	#region Private
	private UIFooter footer;
	private UIHeader header;
	/// <summary>
	/// Hash of the name of the area now at the top of the active scroller; the signal methods
	/// compare against it to ignore a tap on the area already shown first.
	/// </summary>
	private int currentlyFirst;

	/// <summary>
	/// Spacing given to every area configuration built in CreateScroller.
	/// </summary>
	private float spacing = 60f;
	
	/// <summary>
	/// Type IDs matched in UpdateEquippedItems; position i selects what goes into EquippedItems[i].
	/// </summary>
	private int[] typeIds = new int[3] { 1, 5, 6 };

	/// <summary>
	/// Selector size captured in Start; FakeEnterSectionAnimation grows from it and snaps back to
	/// it.
	/// </summary>
	private Vector2 initialTabSectionSize;

	#endregion

	#region Public
	/// <summary>
	/// Decides which section InvokeShowStart opens; Signal_ClubsRelease and Signal_EffectsRelease
	/// overwrite it, so a later show opens the last tab chosen.
	/// </summary>
	public CustomizationTabs openingTab;
	public Action<UIClubItem> OnEquippedClubUpgrade;
	public QueuePool<UIClubItem> clubPool;
	public static bool FirstShow = true;
	/// <summary>
	/// Name of the last area a signal moved to the top; being static, it outlives this page
	/// instance, and when it is non-empty InvokeShowStart restores that area instead of the tab's
	/// first one.
	/// </summary>
	public static string AreaToBeShownAtStartUp = string.Empty;

	/// <summary>
	/// Rebuilt by CreateScroller on each show; the tab-switch signals read it when a scroller still
	/// needs its first Configure.
	/// </summary>
	private Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>> scrollableConfigurationsByTab = new Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>>();

	#endregion
	
	#region Info panel

	/// <summary>
	/// Content position on the previous frame; Update compares against it to tell whether the
	/// content is moving.
	/// </summary>
	private Vector2 previousPosition = Vector2.zero;
	/// <summary>
	/// Alpha change per second; at 5, a full fade from 1 to 0 takes 0.2 s.
	/// </summary>
	private float alphaSpeed = 5f;

	#endregion
	
	#region CACHED
	/// <summary>
	/// Scrollbar group and content of the selected section, filled by UpdateCachedScrollbar and
	/// used every frame by Update.
	/// </summary>
	private CanvasGroup cachedCanvasGroup;
	private RectTransform cachedScrollContent;
	#endregion
	
	#region interface
	protected override void InvokeShowStart()
	{
		UICustomizationTabsPage.FirstShow = false;
		
		base.InvokeShowStart();
		
		// Looked up once and kept for later shows.
		if (header == null)
		{
			header = UIManager.Instance.Get<UIHeader>();
		}
		UIManager.Instance.Show<UIHeader>();
		
		header.SetupLayout(UIHeader.Layout.ShowPageName);
		header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_customize"));
		
		
		// Built only on the first show, so the pooled items persist across shows.
		if (clubPool == null)
		{
			clubPool = new QueuePool<UIClubItem>(UIClubItemPrefab, this.transform, 8);
		}
		
		CreateScroller();
		
		// Refreshes the clubs badge when club data changes; this subscription is added on every
		// show.
		Manager<ClubsManager>.Instance.OnClubDataUpdate += OnClubUpgradeSuccessfully;
		

		
		if (footer == null)
		{
			footer = UIManager.Instance.Get<UIFooter>();
		}
		if (!footer.gameObject.activeSelf)
		{
			UIManager.Instance.Show<UIFooter>();
		}
		footer.SelectButton(FooterButtonIds.Customize);
		
		// Removed again in InvokeHideEnd, so each show leaves one handler per slot.
		for (int i = 0; i < EquippedClubs.Count; i++)
		{
			EquippedClubs[i].OnUpgradeClick += EquippedClubUpgraded;
		}
		
		ClubsText.text = LocalizationManager.Instance.GetLocaleString("equipment_category_clubs");
		BallsText.text = LocalizationManager.Instance.GetLocaleString("customizations_category_skins");
		YourBagText.text = LocalizationManager.Instance.GetLocaleString("customize_your_bag");
		
		UpdateEquippedClubs();
		UpdateEquippedItems();

		if (openingTab == CustomizationTabs.Clubs)
		{
			if (!EquippedClubsGO.activeSelf)
			{
				EquippedClubsGO.SetActive(true);
			}
			if (EquippedItemsGo.activeSelf)
			{
				EquippedItemsGo.SetActive(false);
			}
			ClubsText.color = SelectedColor;
			BallsText.color = UnSelectedColor;
		}
		else if (openingTab == CustomizationTabs.Effects)
		{
			
			if (EquippedClubsGO.activeSelf)
			{
				EquippedClubsGO.SetActive(false);
			}
			if (!EquippedItemsGo.activeSelf)
			{
				EquippedItemsGo.SetActive(true);
			}
			ClubsText.color = UnSelectedColor;
			BallsText.color = SelectedColor;
		}
		
		
		// Every section is hidden and deselected first, so only the opener ends up active.
		for (int i = 0; i < sectionsData.Count; i++)
		{
			sectionsData[i].container.SetActive(false);
			sectionsData[i].SetSelected(false);
			
		}
		
		// Counts are set while all sections are deselected; SetCounterForType only touches the
		// badge objects.
		ParseCountFeedback();

		// Falls back to sectionsData[0] when no entry has this tab.
		var dataOpener = GetByTab(openingTab);
		dataOpener.container.SetActive(true);
		dataOpener.SetSelected(true);
		
		

		// With a remembered area, FakeScrollDelayed moves it to the top and animates; otherwise
		// area 0 goes first and currentlyFirst records the matching name hash (Grass for clubs,
		// skins for effects).
		if (!string.IsNullOrEmpty(UICustomizationTabsPage.AreaToBeShownAtStartUp))
		{
			StartCoroutine(FakeScrollDelayed());
		}
		else
		{
			
			dataOpener.royaleScrollerRef.SetAsFirstSibling(0);
			if (openingTab == CustomizationTabs.Clubs)
			{
				currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
			}
			else if (openingTab == CustomizationTabs.Effects)
			{
				currentlyFirst = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString().GetHashCode();
			}
		}

		// The selector becomes the first child of the scroller content so it sits above the areas;
		// each later reorder calls SetAsFirstSibling on it again to keep it there.
		TabsSelectorTransform.SetParent(dataOpener.royaleScrollerRef.MyScrollerContent);
		TabsSelectorTransform.SetAsFirstSibling();
		
		
		// DelayedForceScroll waits for the end of the frame before scrolling, after the section
		// has just been activated.
		if (string.IsNullOrEmpty(UICustomizationTabsPage.AreaToBeShownAtStartUp))
		{
			if (openingTab == CustomizationTabs.Clubs)
			{
				StartCoroutine(DelayedForceScroll(dataOpener.royaleScrollerRef, TerrainType.Grass.ToString()));
			}
			else if (openingTab == CustomizationTabs.Effects)
			{
				StartCoroutine(DelayedForceScroll(dataOpener.royaleScrollerRef, CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString()));
			}
		}
		
		GolfAnalytics.Instance.OnCustomizationEnter(openingTab);
	}
	
	/// <summary>
	/// Undoes the per-show upgrade handlers, resets the top-area hash to Grass and puts area 0
	/// first in both scrollers. AreaToBeShownAtStartUp is left as it is, so the next show still
	/// restores that area.
	/// </summary>
	protected override void InvokeHideEnd()
	{
		
		for (int i = 0; i < EquippedClubs.Count; i++)
		{
			EquippedClubs[i].OnUpgradeClick -= EquippedClubUpgraded;
		}
		
		currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
		
		PlayerData.Instance.UserProducts.FreeNewItems();
		this.GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(0);
		this.GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(0);
		
		base.InvokeHideEnd();
	}

	public override void PlayHideSound()
	{
		base.PlayHideSound();
	}
	
	/// <summary>
	/// An empty override, so the base show sound logic is not run.
	/// </summary>
	public override void PlayShowSound()
	{
	}
	/// <summary>
	/// Builds three club areas, one for each TerrainType value 0 to 2, and three effect areas
	/// (skins, ball trail, hole effect). Only the opening tab's scroller is configured here:
	/// Configure on the first call for this page instance, RefreshData afterwards, and then the
	/// content is reset to the top. The other tab's list waits for its release signal.
	/// </summary>
	public void CreateScroller()
	{
		
		var clubsFirstTime = false;
		
		// The null placeholder only marks that the key has been seen; the list is replaced on the
		// next line on every call.
		if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Clubs))
		{
			scrollableConfigurationsByTab.Add(CustomizationTabs.Clubs, null);
			clubsFirstTime = true;
		}
		scrollableConfigurationsByTab[CustomizationTabs.Clubs] = new List<ScrollableAreaConfiguration>();
		
		// The inclusive bound gives three areas; each Name is the enum name, which
		// SetAsFirstSibling(string) and ForceOnScrollOnArea use as the area key.
		for (int i = 0; i <= 2; i++)
		{
			var s1 = new ScrollableAreaConfiguration();
			
			s1.Prefab = GetByTab(CustomizationTabs.Clubs).scrollableAreaPrefab;
			s1.Name = ((TerrainType)i).ToString();
			s1.Data = (TerrainType)i;
			s1.Spacing = spacing;
			
			scrollableConfigurationsByTab[CustomizationTabs.Clubs].Add(s1);
		}

		if (openingTab == CustomizationTabs.Clubs)
		{
			if (clubsFirstTime)
			{
				GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.Configure(
					scrollableConfigurationsByTab[CustomizationTabs.Clubs], null);
			}
			else
			{
				GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);

			}
			GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
		}
		
		var effectsFirstTime = false;
		
		if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Effects))
		{
			effectsFirstTime = true;
			scrollableConfigurationsByTab.Add(CustomizationTabs.Effects, null);
		}
		scrollableConfigurationsByTab[CustomizationTabs.Effects] = new List<ScrollableAreaConfiguration>();

		var s = new ScrollableAreaConfiguration();
		// The skins area takes the Skins entry's prefab, while the trail and hole-effect areas
		// take the Effects entry's.
		s.Prefab = GetByTab(CustomizationTabs.Skins).scrollableAreaPrefab;
		s.Name = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString();
		s.Data = CharacterCustomizationModelSO.EquipmentUIGroups.skins;
		s.Spacing = spacing;
		scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(s);
		
		var s2 = new ScrollableAreaConfiguration();
		s2.Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab;
		s2.Name = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail.ToString();
		s2.Data = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail;
		s2.Spacing = spacing;
		scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(s2);
		
		s2 = new ScrollableAreaConfiguration();
		s2.Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab;
		s2.Name = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect.ToString();
		s2.Data = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect;
		s2.Spacing = spacing;
		scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(s2);
		
		
		if (openingTab == CustomizationTabs.Effects)
		{
			if (effectsFirstTime)
			{
				GetByTab(CustomizationTabs.Effects).royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Effects], null);
			}
			else
			{
				GetByTab(CustomizationTabs.Effects).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Effects]);

			}
			GetByTab(CustomizationTabs.Effects).royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
		}
		
		
	}
	#endregion
	
	#region Signals
	/// <summary>
	/// Moves the area for the released terrain to the top of the clubs scroller, unless it is
	/// already there, plays the enter animation and remembers the area for the next show.
	/// </summary>
	public void Signal_EquippedClubReleased(int terrainType)
	{
		var terrainName = ((TerrainType)terrainType).ToString();
		if (terrainName.GetHashCode() == currentlyFirst)
		{
			return;
		}
		this.GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(terrainName);
		currentlyFirst = terrainName.GetHashCode();
		TabsSelectorTransform.SetAsFirstSibling();
		
		// Cancels every coroutine on this component, including a pending forced scroll or a
		// running animation, so two animations never write the selector height in the same frame.
		StopAllCoroutines();
		StartCoroutine(this.FakeEnterSectionAnimation(this.EnterAnimationOffset));
		UICustomizationTabsPage.AreaToBeShownAtStartUp = terrainName;
	}
	
	/// <summary>
	/// Same flow as the club signal, but on the effects scroller, and it also reports the mapped
	/// tab to analytics.
	/// </summary>
	public void Signal_EquippedItemReleased(int equipmentType)
	{
		
		
		var type = (CharacterCustomizationModelSO.EquipmentUIGroups)equipmentType;
		
		var equipmentTypeName = type.ToString();
		if (equipmentTypeName.GetHashCode() == currentlyFirst)
		{
			return;
		}
		
		
		this.GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(equipmentTypeName);
		currentlyFirst = equipmentTypeName.GetHashCode();
		TabsSelectorTransform.SetAsFirstSibling();
		GolfAnalytics.Instance.OnCustomizationEnter(ConvertGroupToCustomizationTabs(type));
		StopAllCoroutines();
		StartCoroutine(FakeEnterSectionAnimation(EnterAnimationOffset));
		UICustomizationTabsPage.AreaToBeShownAtStartUp = equipmentTypeName;
	}

	/// <summary>
	/// Maps a group to a tab for analytics: ball trail to Trails, hole effect to Effects, and skins
	/// or any other value to Skins.
	/// </summary>
	private CustomizationTabs ConvertGroupToCustomizationTabs(CharacterCustomizationModelSO.EquipmentUIGroups equipmentType)
	{
		switch (equipmentType)
		{
			case CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail:
				return CustomizationTabs.Trails;
			case CharacterCustomizationModelSO.EquipmentUIGroups.skins:
				return CustomizationTabs.Skins;
			case CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect:
				return CustomizationTabs.Effects;
			default:
				return CustomizationTabs.Skins;
		}
	}

	/// <summary>
	/// Ignored when the clubs section is already selected, which is read from its selected button.
	/// Otherwise it hides the other sections, where Equals compares tabType only, shows this one at
	/// the top with area 0 first and scrolls to Grass after the frame.
	/// </summary>
	public void Signal_ClubsRelease()
	{
		CustomizationSectionsData data = this.GetByTab(CustomizationTabs.Clubs);
		
		if (data.IsSelected())
		{
			return;
		}

		openingTab = CustomizationTabs.Clubs;
		
		ClubsText.color = SelectedColor;
		BallsText.color = UnSelectedColor;
		

		for (int i = 0; i < sectionsData.Count; i++)
		{
			if(!sectionsData[i].Equals(data))
			{
				sectionsData[i].container.SetActive(false);
				sectionsData[i].SetSelected(false);
			}
		}
		
		if (!data.IsInitialized())
		{
			data.royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Clubs], null);
		}
		// Scroll position and area order both go back to the start, keeping currentlyFirst in
		// step.
		data.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;

		data.royaleScrollerRef.SetAsFirstSibling(0);
		currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
		
		data.container.SetActive(true);
		data.SetSelected(true);

		TabsSelectorTransform.SetParent(data.royaleScrollerRef.MyScrollerContent);
		TabsSelectorTransform.SetAsFirstSibling();
		StartCoroutine(DelayedForceScroll(data.royaleScrollerRef, TerrainType.Grass.ToString()));
		
		GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Clubs);
		
		if (!EquippedClubsGO.activeSelf)
		{
			EquippedClubsGO.SetActive(true);
		}
		if (EquippedItemsGo.activeSelf)
		{
			EquippedItemsGo.SetActive(false);
		}
		
		// Must run after SetSelected(true) above, since it picks the section whose selected button
		// is active.
		UpdateCachedScrollbar();
		
		UpdateEquippedClubs();
	}
	
	/// <summary>
	/// Updates the header currency even when the tap is ignored. Otherwise it mirrors
	/// Signal_ClubsRelease for the effects section, reports Skins to analytics and stops the
	/// currency feedback animation.
	/// </summary>
	public void Signal_EffectsRelease()
	{
		
		UIManager.Instance.Get<UIHeader>().UpdateCurrency();

		CustomizationSectionsData data = this.GetByTab(CustomizationTabs.Effects);
		
		if (data.IsSelected())
		{
			return;
		}
		
		openingTab = CustomizationTabs.Effects;
		
		ClubsText.color = UnSelectedColor;
		BallsText.color = SelectedColor;
		

		for (int i = 0; i < sectionsData.Count; i++)
		{
			if(!sectionsData[i].Equals(data))
			{
				sectionsData[i].container.SetActive(false);
				sectionsData[i].SetSelected(false);
			}
		}
		
		if (!data.IsInitialized())
		{
			data.royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Effects], null);
		}
		data.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector3.zero;
		
		data.royaleScrollerRef.SetAsFirstSibling(0);
		currentlyFirst = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString().GetHashCode();

		
		data.container.SetActive(true);
		data.SetSelected(true);

		TabsSelectorTransform.SetParent(data.royaleScrollerRef.MyScrollerContent);
		TabsSelectorTransform.SetAsFirstSibling();
		
		StartCoroutine(DelayedForceScroll(data.royaleScrollerRef, CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString()));
		
		if (EquippedClubsGO.activeSelf)
		{
			EquippedClubsGO.SetActive(false);
		}
		if (!EquippedItemsGo.activeSelf)
		{
			EquippedItemsGo.SetActive(true);
		}
		GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Skins);
		

		UpdateCachedScrollbar();
		
		UIManager.Instance.Get<UICurrencyFeedback>().StopFeedbackAnimation();
		
		UpdateEquippedItems();
	}

	/// <summary>
	/// The clubs badge counts only possible upgrades here, while ParseCountFeedback also adds new
	/// club products; Skins leaves its badge untouched, and the Effects count includes new skins.
	/// </summary>
	public void RequestCounterUpdate(CustomizationTabs tab)
	{
		switch (tab)
		{
			case CustomizationTabs.Clubs:
				SetCounterForType(CustomizationTabs.Clubs, Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount());
				break;
			case CustomizationTabs.Skins:
				break;
			case CustomizationTabs.Effects:
				SetCounterForType(CustomizationTabs.Effects, CountEffects());
				break;
		}
	}
	
	public void RequestEquippedClubUpdate()
	{
		UpdateEquippedClubs();
	}

	public void RequestEquippedItemsUpdate()
	{
		UpdateEquippedItems();
	}
	
	/// <summary>
	/// Every slot whose club ID matches receives the remote upgrade signal, so duplicates are all
	/// signalled.
	/// </summary>
	public void RequestEquippedClubUpgrade(UIClubItem clubItem)
	{
		for (int i = 0; i < EquippedClubs.Count; i++)
		{
			if (EquippedClubs[i].ClubObj.ID == clubItem.ClubObj.ID)
			{
				EquippedClubs[i].Signal_UpgradeClubRemote();
			}
		}
	}

	#endregion
	
	#region Private Stuff
	/// <summary>
	/// Linear search returning the first matching entry; with no match it returns entry 0, and on
	/// an empty list that index throws.
	/// </summary>
	private CustomizationSectionsData GetByTab(CustomizationTabs tab)
	{
		for (int i = 0; i < sectionsData.Count; i++)
		{
			if (sectionsData[i].tabType == tab)
			{
				return sectionsData[i];
			}
		}
		
		return sectionsData[0];
	}
	/// <summary>
	/// Sets the selector height to its initial height plus animOffset, then eases it back down over
	/// EnterAnimationTime. For example, with an initial height of 100 and an offset of 150 it
	/// starts at 250 and ends snapped to exactly 100.
	/// </summary>
	IEnumerator FakeEnterSectionAnimation(float animOffset = 0f)
	{
		var time = 0f;
		var startHeight = initialTabSectionSize.y + animOffset;

		
		
		TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x,startHeight);
		
		// Disabling and re-enabling each layout group makes it lay the children out again around
		// the taller selector.
		this.layoutGroupClubs.enabled = false;
		this.layoutGroupClubs.enabled = true;

		this.layoutGroupEffects.enabled = false;
		this.layoutGroupEffects.enabled = true;
		
		while (time <= EnterAnimationTime)
		{
			var currentHeight = DALTETECEasing.EaseOutCubic(time, startHeight, -animOffset, EnterAnimationTime);
		
			TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, currentHeight);
			// The loop ends once the summed frame time passes EnterAnimationTime, so the final
			// height is set after the loop.
			time+= Time.deltaTime;
			yield return null;
		}

		TabsSelectorTransform.sizeDelta = initialTabSectionSize;
	}
	/// <summary>
	/// Moves the remembered area to the top at once, waits for the next fixed update, then runs the
	/// enter animation with a 1-unit offset.
	/// </summary>
	IEnumerator FakeScrollDelayed()
	{
		var dest = AreaToBeShownAtStartUp;
		this.GetByTab(openingTab).royaleScrollerRef.SetAsFirstSibling(dest);
		currentlyFirst = dest.GetHashCode();
		TabsSelectorTransform.SetAsFirstSibling();
		yield return new WaitForFixedUpdate();
		StartCoroutine(FakeEnterSectionAnimation(1f));
	}

	IEnumerator DelayedForceScroll(UIRoyaleScroller royale, string area)
	{
		yield return new WaitForEndOfFrame();
		royale.ForceOnScrollOnArea(area);
	}
	
	/// <summary>
	/// Clubs badge = possible upgrades + new club products, so 2 upgrades and 1 new club show "3".
	/// Effects badge = new trails + new hole effects + new skins.
	/// </summary>
	private void ParseCountFeedback()
	{
		SetCounterForType(CustomizationTabs.Clubs, 
			Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount() + CountClubs());
		SetCounterForType(CustomizationTabs.Effects, 
			CountEffects());
	}
	
	/// <summary>
	/// A count above zero shows the badge with the number; zero or below hides it and leaves the
	/// old text in place.
	/// </summary>
	private void SetCounterForType(CustomizationTabs tab, int count)
	{
		var data = this.GetByTab(tab);
		
		if (count > 0)
		{
			if (!data.counterGO.activeSelf)
			{
				data.counterGO.SetActive(true);
			}
			data.tfCount.text = count.ToString();
		}
		else
		{
			if (data.counterGO.activeSelf)
			{
				data.counterGO.SetActive(false);
			}
		}
	}

	int CountEffects()
	{
		UserProducts userProducts = PlayerData.Instance.UserProducts;
		
		// The trail list is extended with hole effects, and each item is counted once if IsNewItem
		// reports it as new.
		List<CustomizationItemData> items = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail, true, false, false);
		int count = 0;
		items.AddRange(Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect, true, false, false));
        for (int i = 0; i < items.Count; i++)
        {
	        if (userProducts.IsNewItem(items[i].ID))
	        {
		        count++;
	        }
        }

        return count + CountSkins();
	}
    
	int CountClubs()
	{
		int count = 0;
		List<int> newItems = PlayerData.Instance.UserProducts.GetNewItemsList();
        for (int i = 0; i < newItems.Count; i++)
        {
	        // An entry that is both a club and a club quantity still counts once, because of the
	        // ||.
	        if (ProductIdsMapper.ProductIsClub(newItems[i]) || ProductIdsMapper.ProductIsClubQuantity(newItems[i]))
	        {
		        count++;
	        }
        }

        return count;
	}
	
	int CountSkins()
	{
		UserProducts userProducts = PlayerData.Instance.UserProducts;
		List<CustomizationItemData> skins = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.skins, true, false, false);
		int count = 0;
		
        for (int i = 0; i < skins.Count; i++)
        {
	        if (userProducts.IsNewItem(skins[i].ID))
	        {
		        count++;
	        }
        }
		return count;
	}
	
	private void OnClubUpgradeSuccessfully(Club c)
	{
		this.RequestCounterUpdate(CustomizationTabs.Clubs);
	}
	
	/// <summary>
	/// A slot with no equipped club keeps its previous setup, and a locked terrain type is set up
	/// as locked after any Setup, so the locked look wins.
	/// </summary>
	private void UpdateEquippedClubs()
	{
		for (int i = 0; i < EquippedClubs.Count; i++)
		{
			Club equippedClub = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType((TerrainType) i);
			
			if (equippedClub != null)
			{
				EquippedClubs[i].Setup(equippedClub, false, false);
			}

			if (!Manager<ClubsManager>.Instance.IsClubTypeUnlocked((TerrainType) i))
			{
				EquippedClubs[i].SetupForEquippedLocked();
			}
		}
	}

	private void UpdateEquippedItems()
	{
		// Reads the equipped items of handler slot 1.
		var equippedItems = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1)
			.GetEquippedItems();

		for (int i = 0; i < EquippedItems.Count; i++)
		{
			// Every equipped item is checked for each slot; if several match, the last one wins,
			// and with none the slot keeps its previous content.
			foreach (var equippedItem in equippedItems)
			{
				CustomizationItemData customizationItemData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(equippedItem);
				
				if (customizationItemData.Type.ID == typeIds[i])
				{
					EquippedItems[i].Setup(customizationItemData, null);
				}
			}
		}
	}

	private void EquippedClubUpgraded(UIClubItem clubItem)
	{
		// Does nothing when no listener is attached.
		if (OnEquippedClubUpgrade != null)
		{
			OnEquippedClubUpgrade.Invoke(clubItem);
		}
	}
	
	#endregion

	/// <summary>
	/// Hides the base Update with `new` and calls it explicitly. A squared move above 0.1 (about
	/// 0.32 units) between frames counts as dragging and raises the scrollbar alpha; otherwise the
	/// alpha falls. At alphaSpeed 5 and 60 fps that is about 0.083 per frame.
	/// </summary>
	private new void Update()
	{
		base.Update();
		
		// Filled on the first frame, or again after a cached object is destroyed, since Unity's ==
		// null is true for destroyed objects.
		if (cachedCanvasGroup == null || cachedScrollContent == null)
		{
			UpdateCachedScrollbar();
		}
		
		var distanceSqr = (cachedScrollContent.anchoredPosition - previousPosition).sqrMagnitude;
		var isBeingDragged = distanceSqr > 0.1f;
		// Stored after the comparison, so the next frame measures only one frame of movement.
		previousPosition = cachedScrollContent.anchoredPosition;
			
			
		if (!isBeingDragged)
		{
			if (cachedCanvasGroup.alpha >= 0f)
			{
				cachedCanvasGroup.alpha -= alphaSpeed * Time.deltaTime;
			}
		}
		else
		{
			if (cachedCanvasGroup.alpha <= 1f)
			{
				cachedCanvasGroup.alpha += alphaSpeed * Time.deltaTime;
			}
		}
	}

	private void Start()
	{
		// Recorded before any animation can change the selector size.
		initialTabSectionSize = TabsSelectorTransform.sizeDelta;
	}

	#region Custom Data Struct

	/// <summary>
	/// Serialized bundle of one tab's scroller, prefab, container, badge and buttons. IsSelected
	/// reads the selected button's active state, which every copy of the struct shares because
	/// GameObject is a reference type.
	/// </summary>
	[Serializable]
	private struct CustomizationSectionsData
	{
		public CustomizationTabs tabType;
		public UIScrollableArea scrollableAreaPrefab;
		public UIRoyaleScroller royaleScrollerRef;
		public GameObject container;
		public Text tfCount;
		public GameObject counterGO;
		public GameObject selectedButton;
		public GameObject normalButton;
		public CanvasGroup scrollbarCanvasGroup;
		
		private bool isInitialized;

		/// <summary>
		/// Shows the selected button and hides the normal one, or the reverse, calling SetActive
		/// only where the state differs.
		/// </summary>
		public void SetSelected(bool val)
		{
			if (selectedButton.activeSelf != val)
			{
				selectedButton.SetActive(val);
			}
			
			if (normalButton.activeSelf != !val)
			{
				normalButton.SetActive(!val);
			}

			isInitialized = true;
		}

		public bool IsSelected()
		{
			return selectedButton.activeSelf;
		}
		
		/// <summary>
		/// Compares tabType only; an obj that is not this struct throws InvalidCastException on the
		/// cast.
		/// </summary>
		public override bool Equals(System.Object obj)
		{
			return this.tabType == ((CustomizationSectionsData)obj).tabType;
		}

		public bool IsInitialized()
		{
			return this.isInitialized;
		}
		
	}

	/// <summary>
	/// The release signals switch only between Clubs and Effects; Skins also supplies the skins
	/// area prefab, and Skins and Trails are passed to analytics.
	/// </summary>
	public enum CustomizationTabs
	{
		Clubs,
		Effects,
		Skins,
		Trails
	}

	
	
	#endregion
	
	#region Cache
	
	/// <summary>
	/// Takes the last selected section found and resets previousPosition, so switching tabs does
	/// not register as a drag in Update.
	/// </summary>
	private void UpdateCachedScrollbar()
	{
		for (int i = 0; i < sectionsData.Count; i++)
		{
			if (sectionsData[i].IsSelected())
			{
				cachedCanvasGroup = sectionsData[i].scrollbarCanvasGroup;
				cachedScrollContent = sectionsData[i].royaleScrollerRef.MyScrollerContent;
				previousPosition = cachedScrollContent.anchoredPosition;
			}
		}
	}
	#endregion
}
