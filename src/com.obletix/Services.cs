using System;
using Core;
using GooglePlayGames;
using Services;
using UnityEngine;

namespace com.obletix
{
	/// <summary>
	/// Interstitial ads; OnShowAds(true) while an ad covers the game.
	/// </summary>
	class AdManager : MonoBehaviour
	{
		const string placement = "interstitial";

		public static AdManager S = null;

		public event Action<bool> OnShowAds;

		bool _autoShow;

		void Awake()
		{
			S = this;
			AdsStandIn.onAdShown = () => showAds(true);
			AdsStandIn.onAdClosed = () => showAds(false);
		}

		void OnDestroy()
		{
			AdsStandIn.onAdShown = null;
			AdsStandIn.onAdClosed = null;
			S = null;
		}

		void showAds(bool flag)
		{
			Debug.Log("Ads: ad " + (flag ? "shown" : "closed"));
			if (OnShowAds != null)
				OnShowAds(flag);
		}

		/// <summary>
		/// While on, an interstitial is requested and shown as soon as it loads.
		/// </summary>
		public void EnableAutoShow(bool enable)
		{
			_autoShow = enable;
			Debug.Log("Ads: auto show " + (enable ? "on" : "off"));
			if (enable)
				AdsStandIn.requestAd(placement, onAdLoaded);
		}

		void onAdLoaded(bool loaded)
		{
			if (loaded && _autoShow)
				AdsStandIn.showAd(placement);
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

		static bool _started;

		public static void init()
		{
			_started = false;
			Debug.Log("Notifications: init");
		}

		public static void start()
		{
			_started = true;
			Debug.Log("Notifications: started, " + LocalNotifications.pending.Count + " pending");
		}

		/// <summary>
		/// Notes the reminders that came due while the game runs: a repeating one moves to its next time.
		/// </summary>
		public static void update()
		{
			if (!_started)
				return;
			DateTime now = DateTime.Now;
			for (int i = LocalNotifications.pending.Count - 1; i >= 0; --i)
			{
				LocalNotifications.Notification n = LocalNotifications.pending[i];
				if (n.fireTime > now)
					continue;
				Debug.Log("Notification #" + n.id + " fired: " + n.title);
				if (n.repeatSeconds > 0)
					n.fireTime = n.fireTime.AddSeconds(n.repeatSeconds);
				else
					LocalNotifications.pending.RemoveAt(i);
			}
		}

		public static void cancelAllNotifications()
		{
			LocalNotifications.cancelAll();
		}

		public static void scheduleNotification(int id, string title, string body, int delaySeconds, RepeatUnit repeat)
		{
			LocalNotifications.schedule(id, title, body, delaySeconds, repeat == RepeatUnit.Week ? 7 * 24 * 3600 : 0);
		}
	}

	/// <summary>
	/// Google Play Games sign-in, achievements and cloud saves. OnCloudProfileStatusChanged is a
	/// plain delegate because GPCloudProfile invokes it. Once signed in, each profile slot has its
	/// GPCloudProfile.
	/// </summary>
	class GPGSManager
	{
		public Action<int> OnCloudProfileStatusChanged;

		public event Action<bool> onAuthenticationEnded;

		bool _authenticated;
		bool _authenticating;
		GPCloudProfile[] _cloudProfiles;

		public bool Authenticated
		{
			get { return _authenticated; }
		}

		public bool Authenticating
		{
			get { return _authenticating; }
		}

		public void Authenticate(bool silent)
		{
			_authenticating = true;
			PlayGamesPlatform.Instance.Authenticate(onAuthenticated, silent);
		}

		void onAuthenticated(bool success)
		{
			_authenticating = false;
			_authenticated = success;
			Debug.Log("GPGS: authentication " + (success ? "succeeded" : "failed"));
			if (success)
			{
				_cloudProfiles = new GPCloudProfile[ProfileManager.NUM_PROFILES];
				for (int i = 0; i < _cloudProfiles.Length; ++i)
				{
					_cloudProfiles[i] = new GPCloudProfile();
					_cloudProfiles[i].Init(i);
				}
			}
			if (onAuthenticationEnded != null)
				onAuthenticationEnded(success);
		}

		public void ShowAchievementsUI()
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}

		/// <summary>
		/// The slot's cloud save, null until signed in.
		/// </summary>
		public GPCloudProfile getCloudProfile(int index)
		{
			return _cloudProfiles == null ? null : _cloudProfiles[index];
		}

		/// <summary>
		/// Writes the slot's saved profile to its cloud save too, once signed in.
		/// </summary>
		public void saveProfile(int index)
		{
			if (_cloudProfiles == null)
				return;
			_cloudProfiles[index].SaveProfile(ok => Debug.Log("GPGS: cloud save of profile #" + index + (ok ? " done" : " failed")));
		}
	}
}
