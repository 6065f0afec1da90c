/*
 * Boots the game through the boot scene on a new data folder, then drives local reminders, the
 * store, sign-in with cloud saves, ads and analytics through GameManager.S. boot can be called
 * again during a test to simulate the next launch on the same folder. Log output is caught through
 * Console.Out to check what a launch decided.
 */
using System;
using System.IO;
using com.obletix;
using Core;
using Services;
using Stores;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;
using static FlowTests;

/// <summary>
/// Reminders, achievements, store, cloud saves, ads and analytics, through the boot scene.
/// </summary>
[Collection("engine")]
public class ServiceTests
{
	readonly string _dir = Path.Combine(Path.GetTempPath(), "services_" + Guid.NewGuid().ToString("N"));

	public ServiceTests()
	{
		Directory.CreateDirectory(_dir);
		// The list of pending notifications is static, so it is emptied before the first boot.
		LocalNotifications.pending.Clear();
		boot();
	}

	/// <summary>
	/// Resets the engine, points the data path at this test's folder, loads the boot scene and runs
	/// two frames of 0.1 s.
	/// </summary>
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

	/// <summary>
	/// Sends Console.Out to a buffer while the action runs, and puts the old writer back even if
	/// the action throws.
	/// </summary>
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
		Engine.setPause(true);
		// Pausing schedules reminders 3, 4 and 5, each repeating weekly (7 * 24 * 3600 seconds);
		// none of their titles or bodies starts with #.
		Assert.Equal(new[] { 3, 4, 5 }, LocalNotifications.pending.ConvertAll(n => n.id));
		foreach (LocalNotifications.Notification n in LocalNotifications.pending)
		{
			Assert.Equal(7 * 24 * 3600, n.repeatSeconds);
			Assert.False(n.body.StartsWith("#") || n.title.StartsWith("#"));
		}
		Engine.setPause(false);
		Assert.Empty(LocalNotifications.pending);
		Engine.quit();
		// Quitting schedules the three reminders again, and the next launch clears them.
		Assert.Equal(3, LocalNotifications.pending.Count);
		boot();
		Assert.Empty(LocalNotifications.pending);
	}

	[Fact]
	public void StoreAnswersOnceAndIsReused()
	{
		int ok = 0;
		string err = null;
		gm.InitStore(() => ok++, e => err = e);
		PurchaseManager pm = gm.purchaseManager;
		Assert.True(pm.isInit);
		// 150 frames of 0.1 s give the store 15 s to answer.
		for (int i = 0; i < 150; i++)
			Engine.runFrame(0.1f);
		gm.InitStore(() => ok++, e => err = e);
		Assert.Same(pm, gm.purchaseManager);
		// The second InitStore call reuses the same manager and reports success again, so ok
		// reaches 2.
		Assert.Equal(2, ok);
		Assert.Null(err);
	}

	[Fact]
	public void StoreThatDoesNotAnswerFailsAtTheTimeout()
	{
		PurchaseManager pm = new PurchaseManager(2f);
		int errors = 0;
		BillingStandIn.reachable = false;
		// The store is unreachable only while init runs, so making it reachable again afterwards
		// does not save this attempt.
		pm.init(null, e => errors++);
		BillingStandIn.reachable = true;
		pm.Update(1.5f);
		Assert.Equal(0, errors);
		pm.Update(0.5f);
		pm.Update(5f);
		// After 1.5 s there is no error yet. Once the 2 s timeout has passed, the failure is
		// reported once, even after more updates.
		Assert.Equal(1, errors);
		Assert.False(pm.isInit);
	}

	[Fact]
	public void TheAchievementsButtonSignsInOnceAndACloudSaveFillsOnlyAnEmptySlotOnAnotherInstall()
	{
		tap("Achievements");
		Assert.True(gm.gpgsManager.Authenticated);
		int signIns = 0;
		gm.gpgsManager.onAuthenticationEnded += ok => signIns++;
		tap("Achievements");
		// Once signed in, tapping again does not start another sign-in.
		Assert.Equal(0, signIns);
		Profile p = gm.profiles.create(0);
		p.changeGold(123);
		p.save();
		gm.profiles.create(1);

		// Removing the local file of slot 0 and booting again looks like another install whose
		// slot 0 is empty.
		File.Delete(Path.Combine(_dir, "profile_0.userx"));
		boot();
		Profile local = gm.profiles.get(1);
		local.changeGold(7);
		local.save();
		tap("Achievements");
		Assert.Equal(p.getGold(), gm.profiles.get(0).getGold());
		// The cloud save fills slot 0, but the local slot 1 keeps its own profile object.
		Assert.Same(local, gm.profiles.get(1));
		Assert.StartsWith("Slot 1: level 1, gold " + p.getGold(), Host.Scenes.find("Slot0").GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void AfterRealMoneyIsSpentTheNextLaunchAsksForNoAdAndAShownAdPausesTheSound()
	{
		Assert.Contains("Ads: auto show on", log(boot));
		Profile p = gm.profiles.create(0);
		p.realMoneySpent();
		p.save();
		string text = log(boot);
		// The saved realMoneySpent flag makes the next launch turn auto-show off.
		Assert.Contains("Ads: auto show off", text);
		Assert.DoesNotContain("Ads: auto show on", text);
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
		// The keys "" and 7 are not used as names, so their values 5 and 8 are stored as
		// autoParam0 and autoParam1.
		GameManager.AnalitycsEvent("empty", "", 5, 7, 8);
		Assert.Equal(new[] { "odd", "many", "empty" }, Analytics.events.ConvertAll(e => e.Key));
		// For "odd", the trailing "b" has no value and is dropped, leaving the single pair a=1.
		Assert.Single(Analytics.events[0].Value);
		Assert.Equal(1, Analytics.events[0].Value["a"]);
		Assert.Equal(10, Analytics.events[1].Value.Count);
		// Of the 25 values, only the first ten pairs (k0 to k18) are kept, so k18 maps to 19.
		Assert.Equal(19, Analytics.events[1].Value["k18"]);
		Assert.Equal(5, Analytics.events[2].Value["autoParam0"]);
		Assert.Equal(8, Analytics.events[2].Value["autoParam1"]);
	}
}
