/*
 * Builds the game's local notifications from current game state. GetEventsForPush first cancels
 * every pending Android notification. It then checks five slots of Heap.pushSettings and, for each
 * slot equal to 1, schedules one category: tournament, resources, daily reminders, event, or
 * buildings. It always adds a retention reminder. All scheduling goes through
 * ScheduleNotification, which turns a target time into seconds from now for the Android
 * notification manager. The resource and building generators drop times that fall in quiet hours,
 * and a few iOS helpers share lastNotificationId.
 */
using Tanks;
using UnityEngine;
using UnionAssets.FLE;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Tanks
{
    public static class Push
    {
        public const int PushSettingStart = 11;

        
        /// <summary>
        /// Written by ScheduleNotificationSilet and read by CancelLastNotification; Android
        /// scheduling does not touch it.
        /// </summary>
        private static int lastNotificationId;

        /// <summary>
        /// A building that needs more than this many seconds to finish (35000, about 9.7 hours)
        /// gets no notification.
        /// </summary>
        public static int SECONDS_TO_NOTIFY = 35000;


        public static void GetEventsForPush()
        {
            // Cancelling first means repeated calls replace earlier Android notifications instead
            // of adding duplicates.
            CancelAllNotifications();

            if (Heap.pushSettings[0] == 1)
            {
                GeneratePushTournament();
            }

            if (Heap.pushSettings[1] == 1)
            {
                GeneratePushForResources();
            }
            if (Heap.pushSettings[2] == 1)
            {
                GeneratePushForDailyReminders();
            }
            if (Heap.pushSettings[3] == 1)
            {
                GeneratePushEvent();
            }
            if (Heap.pushSettings[4] == 1)
            {
                GeneratePushForBuildings();
            }

            GeneratePushRetention();
        }

        private static bool CanShowNotification(System.DateTime time)
        {
            // Allows hours 9 through 22 inclusive; for example, 22:30 passes, while 23:10 and
            // 08:59 are rejected.
            return !(time.Hour >= 23 || time.Hour <= 8);
        }

        private static void GeneratePushForBuildings()
        {
            foreach (UserBuilding building in Query.instance.GetUserBuildingsByZone(0))
            {
                // Skips null entries, types at or below None, and buildings that are not being
                // built.
                if (building == null || building.type <= BuildingType.None || !building.IsUnderConstruction()) continue;

                int sec = (int)building.SecondsLeftToNextLevel();
                if (sec > Push.SECONDS_TO_NOTIFY) continue;

                // The time is when the construction finishes.
                var notifyTime = DateTime.Now.AddSeconds(sec);
                
                // Finish times from 22:00 onward move to 09:00 the next day; AddDays handles month
                // and year rollover, so 22:40 on the 31st becomes 09:00 on the 1st.
                if (notifyTime.Hour >= 22) 
                    notifyTime = new DateTime(notifyTime.AddDays(1).Year, notifyTime.AddDays(1).Month, notifyTime.AddDays(1).Day, 9, 0, 0);
               
                // Finish times before 09:00 move to 09:00 on the same day.
                if (notifyTime.Hour <= 8)
                    notifyTime = new DateTime(notifyTime.Year, notifyTime.Month, notifyTime.Day, 9, 0, 0);


                string text = string.Format(Localization.Get("PUSH_BUILD"), Localization.Get(building.type.ToString()));
                if (CanShowNotification(notifyTime)) ScheduleNotification(notifyTime, text);
            }
        }

        /// <summary>
        /// Five reminders at 8, 16, 24, 40 and 72 hours from now, with no quiet-hour check.
        /// </summary>
        private static void GeneratePushForDailyReminders()
        {
            var dateTime = DateTime.Now;

            ScheduleNotification(dateTime.AddHours(8), Localization.Get("PUSH_DAILY"));
            ScheduleNotification(dateTime.AddHours(16), Localization.Get("PUSH_DAILY"));
            ScheduleNotification(dateTime.AddHours(24), Localization.Get("PUSH_DAILY"));
            ScheduleNotification(dateTime.AddHours(40), Localization.Get("PUSH_DAILY"));
            ScheduleNotification(dateTime.AddHours(72), Localization.Get("PUSH_DAILY"));
        }

        /// <summary>
        /// Sums the first six ZoneData values over zones 1 to maxZone. Each Market or Factory then
        /// gets the seconds needed to cover a gap at its hourly rate: pool[1] minus pool[0] for
        /// markets, pool[3] minus pool[2] for factories. The smallest non-zero result below 15000
        /// is kept; for example, a gap of 500 at 200 per hour gives 3600 * 500 / 200 = 9000
        /// seconds. 15000 doubles as the nothing-found marker, so no notification is sent when it
        /// is left unchanged.
        /// </summary>
        private static void GeneratePushForResources()
        {
            Debug.Log("Test resources push Event");
            List<UserBuilding> buildList = new List<UserBuilding>();
            int[] pool = new int[9];
            int result = 15000;
            int maxZone = 0;

            foreach (UserBuilding building in Query.instance.GetUserBuildingsByZone(0))
            {
                if (building.type == BuildingType.Factory || building.type == BuildingType.Market)
                {
                    buildList.Add(building);
                    if (building.zone > maxZone) maxZone = building.zone;
                }
            }

            // With no Factory or Market, maxZone stays 0, this loop is skipped and the pool stays
            // all zero.
            for (int i = 1; i <= maxZone; i++)
            {
                int[] zoneData = Query.instance.ZoneData(i);
                for (int j = 0; j < 6; j++)
                    pool[j] += zoneData[j];
            }

            foreach (UserBuilding build in buildList)
            {
                // Skipping a zero rate avoids dividing by zero below.
                if (build.GetProductionRatePerHour() == 0) continue;

                if (build.type == BuildingType.Market)
                {
                    int seconds = 3600*(pool[1] - pool[0])/build.GetProductionRatePerHour();
                    if (result > seconds && seconds != 0) result = seconds;
                }

                if (build.type == BuildingType.Factory)
                {
                    int seconds = 3600 * (pool[3] - pool[2]) / build.GetProductionRatePerHour();
                    if (result > seconds && seconds != 0) result = seconds;
                }

            }

            // A negative value can become the minimum, but this check then drops it.
            if (result > 0 && result != 15000)
            {
                DateTime time = DateTime.Now.AddSeconds(result);
                if (CanShowNotification(time))
                    ScheduleNotification(time, Localization.Get("PUSH_RESOURCE"));
            }

        }

        private static void GeneratePushTournament()
        {
            // Players with clan_id 0 get no tournament notification; none is sent either when the
            // time left is zero or less.
            if (Query.instance.CurrentUser.clan_id == 0) return;

            var dateTime = DateTime.Now;
            int sec = TournamentService.Instance.GetTimeUntilNextTournament();
            if (sec > 0)
                ScheduleNotification(dateTime.AddSeconds(sec), Localization.Get("PUSH_TOURNAMENT"));
        }

        public static void GeneratePushEvent()
        {
            var pair = EventService.Instance.ListUserMissionEvents().FirstOrDefault();
            // When there are no mission events, the default pair has a null Value and nothing is
            // scheduled.
            if (pair.Value == null) return;
            ScheduleNotification(DateTime.Now.AddMilliseconds(EventService.Instance.GetMsLeft(pair.Value)), Localization.Get("PUSH_EVENT"));
        }

        private static void GeneratePushRetention()
        {
            ScheduleNotification(DateTime.Now.AddDays(15), Localization.Get("PUSH_RETENTION"));
        }



        public static void ScheduleNotificationSilet()
        {
            DateTime time = DateTime.Now;
            // The notification is set for the current time and has no sound; its id is kept so
            // CancelLastNotification can remove it.
            ISN_LocalNotification notification = new ISN_LocalNotification(time, "Your Notification Text No Sound", false);
            lastNotificationId = notification.Id;
            IOSNotificationController.Instance.ScheduleNotification(notification);
        }


        public static void ScheduleNotification(DateTime time, string message)
        {
            // Convert.ToInt32 rounds to the nearest second, so a time already past gives zero or a
            // negative delay.
            int secondsToSend = System.Convert.ToInt32((time - DateTime.Now).TotalSeconds);
            AndroidNotificationManager.instance.ScheduleLocalNotification("IRON FIVE", message, secondsToSend);
        }


        public static void CancelAllNotifications()
        {
            // Affects only Android notifications; notifications scheduled through
            // IOSNotificationController are left alone.
            AndroidNotificationManager.instance.CancelAllLocalNotifications();
        }

        public static void CancelLastNotification()
        {
            IOSNotificationController.Instance.CancelLocalNotificationById(lastNotificationId);
        }

        public static void ShowNotificationBanner()
        {
            IOSNotificationController.Instance.ShowNotificationBanner("Title", "Message");
        }
     

        public static void RegDeviceForPushNotifications()
        {
           
        }

        private static void OnTokenReceived(CEvent e)
        {
           
        }
    }
}
