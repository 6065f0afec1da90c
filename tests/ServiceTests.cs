using System;
using System.IO;
using System.Reflection;
using com.obletix;
using Core;
using Services;
using Stores;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Issue 7's jobs: reminders, achievements, store, cloud saves, ads and analytics, through the boot scene.
/// </summary>
[Collection("engine")]
public class ServiceTests
{
	readonly string _dir = Path.Combine(Path.GetTempPath(), "services_" + Guid.NewGuid().ToString("N"));

	public ServiceTests()
	{
		Directory.CreateDirectory(_dir);
		boot();
	}

	void boot()
	{
		Engine.reset();
		Application.persistentDataPath = _dir;
		Host.Scenes.register();
		SceneManager.LoadScene("boot", LoadSceneMode.Additive);
		Engine.runFrame(0.1f);
		Engine.runFrame(0.1f);
	}

	static GameManager gm
	{
		get { return GameManager.S; }
	}

	static string log(Action a)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { a(); }
		finally { Console.SetOut(old); }
		return sw.ToString();
	}

	[Fact]
	public void PauseSchedulesTheThreeRemindersResumeAndLaunchClearThem()
	{
		Assert.Empty(LocalNotifications.pending);
		Engine.setPause(true);
		Assert.Equal(new[] { 3, 4, 5 }, LocalNotifications.pending.ConvertAll(n => n.id));
		foreach (LocalNotifications.Notification n in LocalNotifications.pending)
		{
			Assert.Equal(7 * 24 * 3600, n.repeatSeconds);
			Assert.False(n.body.StartsWith("#") || n.title.StartsWith("#"));
		}
		Engine.setPause(false);
		Assert.Empty(LocalNotifications.pending);
		Engine.quit();
		Assert.Equal(3, LocalNotifications.pending.Count);
	}

	[Fact]
	public void AchievementsSignInFirstThenShow()
	{
		string text = log(() => gm.OpenAndroidAchivements());
		Assert.True(gm.gpgsManager.Authenticated);
		Assert.False(gm.gpgsManager.Authenticating);
		Assert.Contains("signed in", text);
		Assert.Contains("achievements UI", text);
		text = log(() => gm.OpenAndroidAchivements());
		Assert.DoesNotContain("signed in", text);
		Assert.Contains("achievements UI", text);
	}

	[Fact]
	public void StoreAnswersOnceAndIsReused()
	{
		int ok = 0;
		string err = null;
		gm.InitStore(() => ok++, e => err = e);
		PurchaseManager pm = gm.purchaseManager;
		Assert.True(pm.isInit);
		for (int i = 0; i < 150; i++)
			Engine.runFrame(0.1f);
		gm.InitStore(() => ok++, e => err = e);
		Assert.Same(pm, gm.purchaseManager);
		Assert.Equal(2, ok);
		Assert.Null(err);
		Assert.Empty(BillingStandIn.getPurchases());
	}

	[Fact]
	public void StoreThatDoesNotAnswerFailsAtTheTimeout()
	{
		PurchaseManager pm = new PurchaseManager(2f);
		int errors = 0;
		BillingStandIn.reachable = false;
		pm.init(null, e => errors++);
		BillingStandIn.reachable = true;
		pm.Update(1.5f);
		Assert.Equal(0, errors);
		pm.Update(0.5f);
		pm.Update(5f);
		Assert.Equal(1, errors);
		Assert.False(pm.isInit);
	}

	[Fact]
	public void ProfileGoesToTheCloudAndComesBackOnAnotherInstall()
	{
		gm.OpenAndroidAchivements();
		int changed = -1;
		gm.gpgsManager.OnCloudProfileStatusChanged = i => changed = i;
		Profile p = gm.profiles.create(0);
		p.changeGold(123);
		p.save();
		int gold = p.getGold();
		Assert.Equal(0, changed);
		GPCloudProfile cloud = gm.gpgsManager.getCloudProfile(0);
		Assert.True(cloud.IsCloudSaveExist());
		Assert.Equal(gold, cloud.GetCloudProfile().getGold());
		Assert.False(gm.gpgsManager.getCloudProfile(1).IsCloudSaveExist());

		File.Delete(Path.Combine(_dir, "profile_0.userx"));
		boot();
		Assert.Null(gm.profiles.get(0));
		gm.OpenAndroidAchivements();
		cloud = gm.gpgsManager.getCloudProfile(0);
		bool loaded = false;
		cloud.LoadProfile(r => loaded = r);
		Assert.True(loaded);
		gm.profiles.setNew(cloud.GetCloudProfile(), 0);
		Assert.Equal(gold, GameManager.currentProfile.getGold());
	}

	[Fact]
	public void AdsAutoShowUntilRealMoneyAndPauseTheSoundWhileShown()
	{
		FieldInfo auto = typeof(AdManager).GetField("_autoShow", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True((bool)auto.GetValue(AdManager.S));
		gm.profiles.create(0).realMoneySpent();
		gm.UpdateMoneySpendStatus();
		Assert.False((bool)auto.GetValue(AdManager.S));
		AdsStandIn.onAdShown();
		Assert.True(SoundManager.instance.audioPaused);
		AdsStandIn.onAdClosed();
		Assert.False(SoundManager.instance.audioPaused);
	}

	[Fact]
	public void AnalyticsPairsAreTrimmedCutAndNamed()
	{
		Analytics.events.Clear();
		GameManager.AnalitycsEvent("odd", "a", 1, "b");
		object[] many = new object[25];
		for (int i = 0; i < 25; i++)
			many[i] = i % 2 == 0 ? (object)("k" + i) : i;
		GameManager.AnalitycsEvent("many", many);
		GameManager.AnalitycsEvent("empty", "", 5, 7, 8);
		Assert.Equal(new[] { "odd", "many", "empty" }, Analytics.events.ConvertAll(e => e.Key));
		Assert.Single(Analytics.events[0].Value);
		Assert.Equal(1, Analytics.events[0].Value["a"]);
		Assert.Equal(10, Analytics.events[1].Value.Count);
		Assert.Equal(19, Analytics.events[1].Value["k18"]);
		Assert.Equal(5, Analytics.events[2].Value["autoParam0"]);
		Assert.Equal(8, Analytics.events[2].Value["autoParam1"]);
	}
}
