/*
 * Times one visit to the customization screen for analytics. OnEnter resets state and stamps the
 * master clock's total time, and OnExit sets Duration to the time elapsed since that stamp. OnExit
 * leaves IsInCustomization true. If OnExit runs without OnEnter, Duration measures from zero.
 */
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
	public class CustomizationData
	{
		public CustomizationData()
		{
			Clear();
		}
			
		public string Placement { get; private set; }
		public UICustomizationTabsPage.CustomizationTabs CurrentTab { get; private set; }
		public float Duration { get; private set; }
		public bool IsInCustomization { get; private set; }

		private float entryTimeStamp;

		public void Clear()
		{
			Placement = string.Empty;
			CurrentTab = UICustomizationTabsPage.CustomizationTabs.Clubs; 
			Duration = 0;
			entryTimeStamp = 0;
			IsInCustomization = false;
		}
		public void OnEnter(string placement, UICustomizationTabsPage.CustomizationTabs currentTab)
		{
			Clear();
			entryTimeStamp = TimeManager.Instance.MasterSource.TotalTime;
			Placement = placement;
			CurrentTab = currentTab;
			IsInCustomization = true;
		}
		public void OnExit()
		{
			Duration = (TimeManager.Instance.MasterSource.TotalTime - entryTimeStamp);
		}
	}
}
