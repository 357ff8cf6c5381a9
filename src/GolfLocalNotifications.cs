using UnityEngine;
using System;
using System.Collections.Generic;
using Dalvitix_LocalNotifications;
using Dalvitix_SimplePopups;

public class GolfLocalNotifications : LocalNotificationsManager
{
    #region Unique IDs (Identifiers)
    //You should not add id to this list if it is not handled in the CatchScheduledNotificationsData function

	//Normal ids
	private const string id_reminder = "reminder_";
	private const string id_free_coins = "free_coins";
	private const string id_lucky_shot = "lucky_shot";
	private const string id_leaderboards = "leaderboards";
	private const string id_career_infinite_matches = "career_infinite_matches";
	private const string id_career_full_matches = "career_full_matches";
	private const string id_timed_box_ready = "timed_box_ready";

    //promo ids
    private const string id_promo = "promo";
    private const string id_promo_before_begin = "_before_begin_";
    private const string id_promo_begin = "_begin_";
    private const string id_promo_end = "_end_";

    //special events ids
    private const string id_se_start = "cup_event_start";
    private const string id_se_end = "cup_event_end";


    //Prefix for test notification ids
	private const string id_test = "test_";
	#endregion

    //List of local notifications requesting user be active after X days
    private List<int> genericNotificationsScheduledDays = new List<int>();
    private List<notification_data> genericLocalNotifications = new List<notification_data>();

    //List of local notifications for specific game features
    private List<notification_data> freeCash_LocalNotifications = new List<notification_data>();
    private List<notification_data> luckyShot_LocalNotifications = new List<notification_data>();
    private List<notification_data> competition_LocalNotifications = new List<notification_data>();
    private List<notification_data> promo_LocalNotifications = new List<notification_data>();
    private List<notification_data> career_FullLifes_LocalNotifications = new List<notification_data>();
    private List<notification_data> career_InfiniteMatches_LocalNotifications = new List<notification_data>();
	private List<notification_data> timedBoxReady_LocalNotifications = new List<notification_data>();

    //Test notifications
    private List<notification_data> testNotifications = new List<notification_data>();

    protected new void Awake()
    {
        base.Awake();
    }

    private void SetupNotificationStrings()
    {
        genericNotificationsScheduledDays = new List<int>() { 1, 3, 7 };
        genericLocalNotifications = new List<notification_data>()
        {
            new notification_data(id_reminder + "1", LocalizationManager.Instance.GetLocaleString("notif_generic_1")),
            new notification_data(id_reminder + "3", LocalizationManager.Instance.GetLocaleString("notif_generic_2")),
            new notification_data(id_reminder + "7", LocalizationManager.Instance.GetLocaleString("notif_generic_3"))
        };


        freeCash_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_free_coins, LocalizationManager.Instance.GetLocaleString("notif_freecoins_1"))
        };

        luckyShot_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_lucky_shot, LocalizationManager.Instance.GetLocaleString("notif_lucky_shot_1"))
        };

        career_FullLifes_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_career_full_matches, LocalizationManager.Instance.GetLocaleString("career_full_lifes_notification_text"))
        };

        career_InfiniteMatches_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_career_infinite_matches, LocalizationManager.Instance.GetLocaleString("career_infinite_matches_notification_text"))
        };

        competition_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_leaderboards, LocalizationManager.Instance.GetLocaleString("notif_competition_1"))
        };

        promo_LocalNotifications = new List<notification_data>()
        {
            new notification_data(id_promo, LocalizationManager.Instance.GetLocaleString("notif_promo_1"))
        };
		timedBoxReady_LocalNotifications = new List<notification_data> () {
			new notification_data (id_timed_box_ready, LocalizationManager.Instance.GetLocaleString ("notif_bag_ready_1"))
		};

        testNotifications = new List<notification_data>() {
            new notification_data(id_test + "1", "Test notification 1"),
            new notification_data(id_test + "2", "Test notification 2"),
            new notification_data(id_test + "3", "Test notification 3"),
            new notification_data(id_test + "4", "Test notification 4")
        };
    }

    protected override void ScheduleGameNotifications()
    {
        SetupNotificationStrings();

        ScheduleGenericNotifications();

        ScheduleFreeCashNotification();
        ScheduleLuckyShotNotification();
		ScheduleTimedBoxNotification ();
        ScheduleMcPromoNotifications();
    }

    private void ScheduleGenericNotifications()
    {
        for (int t = 0; t < genericNotificationsScheduledDays.Count; t++)
        {
            List<notification_data> tempList = new List<notification_data>();
            tempList.Add(genericLocalNotifications[t]);
            ScheduleRandomNotification(tempList, (genericNotificationsScheduledDays[t] * 86400));
        }
    }

    private void ScheduleTestNotification()
    {
        ScheduleRandomNotification(testNotifications, 1800);
    }

    private void ScheduleFreeCashNotification()
    {
        if (FreeCoinsDataHandler.Instance != null && !FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady(false))
        {
            ScheduleRandomNotification(freeCash_LocalNotifications, (int)FreeCoinsDataHandler.Instance.TimeToNextFreeCoinsBonus());
        }
    }

    private void ScheduleLuckyShotNotification()
    {
        if (LuckyShotManager.Instance != null && LuckyShotManager.Instance.TimeReceivedToNextShot > 0)
        {
            ScheduleRandomNotification(luckyShot_LocalNotifications, (int)LuckyShotManager.Instance.TimeReceivedToNextShot);
        }
    }

	private void ScheduleTimedBoxNotification()
	{
		if (BoxesManager.Get() != null && BoxesManager.Get().IsThereTimedBoxOpening())
		{
			ScheduleRandomNotification(timedBoxReady_LocalNotifications, (int)BoxesManager.Get().TimeToOpeningTimedBox());
		}
	}
    public int GetNotifTimeCheckingProhibitedZone(int notifSecs, int addHoursToNow = 0)
    {
        if (IsInProhibitedTimeSpan(notifSecs) && (((notifSecs / 60) > 30))) //In case notif time is more than 30 minutes inside the prohibited night span, move it back before 22h.
        {
            DateTime dtNow = System.DateTime.Now;
            dtNow = dtNow.AddHours(addHoursToNow);

            DateTime dtNotif = System.DateTime.Now.AddSeconds(notifSecs);
            int hoursToRest = 0;
            if (dtNotif.Hour >= 22)
            {
                hoursToRest = dtNotif.Hour - 22;
            }
            else if (dtNotif.Hour == 0)
            {
                hoursToRest = 2;
            }
            else
            {
                hoursToRest = dtNotif.Hour + 2;
            }

            DateTime notifTimeModified = dtNotif.AddMinutes(-dtNotif.Minute);
            notifTimeModified = notifTimeModified.AddHours(-hoursToRest);
            notifTimeModified = notifTimeModified.AddMinutes(-UnityEngine.Random.Range(1, 30));

            notifSecs = (int)(notifTimeModified - dtNow).TotalSeconds;
        }

        if (notifSecs < 0)
        {
            notifSecs = -1;
        }
        return notifSecs;
    }

    private void AnalyzeMcPromoNotifications(List<Dalvitix_PromotionSystem.FoundationData.PromoNotification> promoLocalNotificationList)
    {
        bool isFirst = true;

        int count = promoLocalNotificationList.Count;
        for (int i = 0; i < count; i++)
        {
            Dalvitix_PromotionSystem.FoundationData.PromoNotification notInfo = promoLocalNotificationList[i];
            int secsDelay = notInfo.SecondsDelay;

            if (((secsDelay > 0)) && (isFirst == true)) //We don't want to schedule a notification suggesting with first button to buy something at 1am for example.
            {
                secsDelay = GetNotifTimeCheckingProhibitedZone(secsDelay);
            }

            if (secsDelay > 0)
            {
                string message = LocalizationManager.Instance.GetLocaleString(notInfo.TextTag);
                string notId = id_promo;
                switch (notInfo.Type)
                {
                    case Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.BeforeBegin:
                        notId += id_promo_before_begin;
                        break;
                    case Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.Begin:
                        notId += id_promo_begin;
                        break;
                    case Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.End:
                        notId += id_promo_end;
                        break;
                    default:
                        break;
                }
                notId += notInfo.TextTag;
                ScheduleNotif("special_offers", notId, message, secsDelay);
				string log = notInfo.TextTag + " " + notInfo.Type + " secs:" + secsDelay.ToString();
                Log("scheduled promo " + log);
            }
        } //End for

    }

    public void ScheduleMcPromoNotifications()
    {
        AnalyzeMcPromoNotifications(GolfPromotions.Instance.GetNotifications(Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.Begin));
        AnalyzeMcPromoNotifications(GolfPromotions.Instance.GetNotifications(Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.BeforeBegin));
        AnalyzeMcPromoNotifications(GolfPromotions.Instance.GetNotifications(Dalvitix_PromotionSystem.FoundationData.PromoNotification.NotificationType.End));
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
    private static void Log(string logStr)
    {
#if UNITY_EDITOR || DALVITIX_DEBUG
        Debug.Log(logStr);
#endif
    }

}
