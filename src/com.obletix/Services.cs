using System;
using UnityEngine;

namespace com.obletix
{
	/// <summary>
	/// Interstitial ads; OnShowAds(true) while an ad covers the game.
	/// </summary>
	class AdManager : MonoBehaviour
	{
		public static AdManager S = null;

		public event Action<bool> OnShowAds;

		void Awake()
		{
			S = this;
		}

		void OnDestroy()
		{
			S = null;
		}

		public void EnableAutoShow(bool enable)
		{
			throw new NotImplementedException("issue #7");
		}
	}

	/// <summary>
	/// Local notifications (the weekly reminders).
	/// </summary>
	static class NotificationManager
	{
		public enum RepeatUnit
		{
			Week
		}

		public static void init()
		{
			throw new NotImplementedException("issue #7");
		}

		public static void start()
		{
			throw new NotImplementedException("issue #7");
		}

		public static void update()
		{
			throw new NotImplementedException("issue #7");
		}

		public static void cancelAllNotifications()
		{
			throw new NotImplementedException("issue #7");
		}

		public static void scheduleNotification(int id, string title, string body, int delaySeconds, RepeatUnit repeat)
		{
			throw new NotImplementedException("issue #7");
		}
	}

	/// <summary>
	/// Google Play Games sign-in, achievements and cloud saves. OnCloudProfileStatusChanged is a
	/// plain delegate because GPCloudProfile invokes it.
	/// </summary>
	class GPGSManager
	{
		public Action<int> OnCloudProfileStatusChanged;

		public event Action<bool> onAuthenticationEnded;

		public bool Authenticated
		{
			get { throw new NotImplementedException("issue #7"); }
		}

		public bool Authenticating
		{
			get { throw new NotImplementedException("issue #7"); }
		}

		public void Authenticate(bool silent)
		{
			throw new NotImplementedException("issue #7");
		}

		public void ShowAchievementsUI()
		{
			throw new NotImplementedException("issue #7");
		}
	}
}
