/*
 * Each test boots the whole game through the host: the engine is reset, a fresh temporary folder
 * becomes persistentDataPath so saved profiles don't carry over between tests, the host's scenes
 * are registered and the boot scene is loaded, and two frames reach the main menu. Widgets are
 * found by name through Host.Scenes and tapped through UICamera, back() feeds Escape through
 * Input, and states are read from GameManager.S. Tests in the "engine" collection share the
 * engine's static state, and xUnit runs them one after another.
 */
using System;
using System.IO;
using Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = GameManager.State;

/// <summary>
/// The game's flow through the host's boot scene, GameManager and the states: taps go through UICamera.
/// </summary>
[Collection("engine")]
public class FlowTests
{
	public FlowTests()
	{
		Engine.reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "flow_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Host.Scenes.register();
		SceneManager.LoadScene("boot");
		frames(2);
	}

	static GameManager gm
	{
		get { return GameManager.S; }
	}

	static void frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.runFrame(Host.Program.step);
	}

	static GameObject find(string name)
	{
		return Host.Scenes.find(name);
	}

	/// <summary>
	/// A finger down and up on the centre of the named widget, as the host's "tap NAME".
	/// </summary>
	internal static void tap(string name)
	{
		Vector3 p = find(name).transform.position;
		// Down and up at one point with no frame between them make the tap; finger 0 is used every
		// time.
		UICamera.touchDown(0, new Vector2(p.x, p.y));
		UICamera.touchUp(0, new Vector2(p.x, p.y));
	}

	static string text(string name)
	{
		return find(name).GetComponent<UILabel>().text;
	}

	static void back()
	{
		// The key is only queued: the next frame's start moves it into GetKeyDown and that frame's
		// end clears it, so one back is one Escape for exactly one frame.
		Input.pressKey(KeyCode.Escape);
		frames(1);
	}

	// Taps a slot and runs until the level plays.
	static void play(int slot)
	{
		tap("Slot" + slot);
		// Two frames take LoadingGame on to Game, as the slot test shows.
		frames(2);
		Assert.Equal(State.Game, gm.currentStateId);
	}

	[Fact]
	public void BootGoesThroughInitToTheMainMenuWithThreeEmptySlots()
	{
		Assert.Equal(State.MainMenu, gm.currentStateId);
		Assert.Equal(1, gm.windowManager.count);
		// Widget names number the slots from 0 and their labels from 1: Slot2 reads "Slot 3".
		Assert.Equal("Slot 3: new game", find("Slot2").GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void TappingAnEmptySlotCreatesAndSelectsItAndLoadsItsLevel()
	{
		tap("Slot1");
		Assert.Equal(State.LoadingGame, gm.currentStateId);
		Assert.Same(gm.profiles.get(1), GameManager.currentProfile);
		Assert.NotNull(GameWorld.S);
		frames(2);
		Assert.Equal(State.Game, gm.currentStateId);
		Assert.Equal(0, GameWorld.S.currentLevel);
		// The menu's widgets are gone once the level plays.
		Assert.Null(find("Slot1"));
		// The daily visit: day 1 of a new profile.
		Assert.Equal(GameData.Data.globals.startupSilver + GameData.Data.globals.everyDay[0], GameManager.currentProfile.getSilver());
		Assert.False(GameManager.currentProfile.isTodayNotVisited());
	}

	[Fact]
	public void AWinPaysTheBonusOnceAdvancesSavesAndTheNextPlayIsTheNextLevel()
	{
		play(0);
		var p = GameManager.currentProfile;
		int gold = p.getGold(), silver = p.getSilver();
		GlobalCtx.S.g_goldBonus = 3;
		GlobalCtx.S.g_silverBonus = 40;
		GlobalCtx.S.g_playerWin = true;
		GameWorld.S.onLevelEnded(true);
		// The level is ended twice, yet the gold is paid once: the bonus 3 plus 5 for
		// ach_no_damage.
		GameWorld.S.onLevelEnded(true);
		// ach_no_damage (5 gold) is reached by this win and paid once.
		Assert.Equal(gold + 3 + 5, p.getGold());
		Assert.Equal(silver + 40, p.getSilver());
		Assert.Null(p.checkAchievments());
		// A second ProfileManager reads the file back to show the win was saved, with the level
		// advanced from 0 to 1.
		var saved = new ProfileManager();
		saved.load();
		Assert.Equal(1, saved.get(0).getCurrentLevel());
		Assert.Equal(1, saved.get(0)._winCounter);
		Assert.Equal(gold + 3 + 5, saved.get(0).getGold());
		Assert.Null(saved.get(0).checkAchievments());

		frames(1);
		Assert.Equal(State.Intermission, gm.currentStateId);
		Assert.Null(GameWorld.S);
		Assert.Equal("Victory", text("Result"));
		// The Gold line shows the level bonus only, without the 5 achievement gold.
		Assert.Equal("Gold: 3", text("Gold"));
		Assert.Equal("Achievements: ach_no_damage", text("Achieved"));
		tap("Close");
		tap("Continue");
		tap("Close");
		Assert.Equal(State.MainMenu, gm.currentStateId);
		play(0);
		Assert.Equal(1, GameWorld.S.currentLevel);
	}

	[Fact]
	public void AWinOnTheLastLevelStaysOnIt()
	{
		// Level 2 is the last of the three levels in the data.
		gm.profiles.create(0).setCurrentLevel(2);
		play(0);
		GameWorld.S.onLevelEnded(true);
		Assert.Equal(2, GameManager.currentProfile.getCurrentLevel());
	}

	[Fact]
	public void BackInTheGameLosesTheLevelAndTheIntermissionReturnsToTheMenu()
	{
		play(0);
		int level = GameManager.currentProfile.getCurrentLevel();
		back();
		Assert.Equal(State.Game, gm.currentStateId); // that closed the HUD's tutorial
		back();
		// The second back loses the level; one frame later the intermission shows Defeat, with
		// neither the level nor the win counter changed.
		frames(1);
		Assert.Equal(State.Intermission, gm.currentStateId);
		Assert.Equal("Defeat", text("Result"));
		Assert.Equal(level, GameManager.currentProfile.getCurrentLevel());
		Assert.Equal(0, GameManager.currentProfile._winCounter);
		// In the intermission the first back only closes the window over it, leaving one, and the
		// second returns to the menu.
		back();
		Assert.Equal(State.Intermission, gm.currentStateId);
		Assert.Equal(1, gm.windowManager.count);
		back();
		Assert.Equal(State.MainMenu, gm.currentStateId);
	}

	[Fact]
	public void BackInTheMenuClosesAWindowOverItThenLetsTheAppQuit()
	{
		play(0);
		back();
		frames(1);
		// After the loss, a switch to the menu leaves two windows: the menu and one over it.
		gm.switchState(State.MainMenu);
		Assert.Equal(2, gm.windowManager.count);
		back();
		Assert.Equal(1, gm.windowManager.count);
		Assert.False(Application.quitRequested);
		back();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void ATutorialShowsOncePerProfileWithItsTextAndIconAndClosesToTheWindowBelow()
	{
		play(0);
		// The first loss on this profile opens the intermission's tutorial over it as a second
		// window.
		GameWorld.S.instantLose();
		frames(1);
		Assert.Equal(2, gm.windowManager.count);
		Assert.Equal(common.LocDB.Get("#tut_intermission"), text("Text"));
		Assert.NotNull(find("Icon").GetComponent<UITexture>().mainTexture);
		tap("Close");
		Assert.Equal(1, gm.windowManager.count);
		Assert.NotNull(find("Continue"));
		gm.switchState(State.LoadingGame);
		frames(2);
		// A second loss on the same profile opens no tutorial, because it is marked shown.
		GameWorld.S.instantLose();
		frames(1);
		Assert.Equal(1, gm.windowManager.count);
		Assert.True(GameManager.currentProfile.isTutorialShown("Intermission"));
	}

	[Fact]
	public void TheRatePromptShowsFromRateShowPeriodWinsOnAndNeverWithoutAProfile()
	{
		Assert.False(GameManager.IsNeedShowRate());
		gm.profiles.create(0);
		gm.profiles.select(0);
		// One win short of rateShowPeriod gives no prompt; reaching it does.
		GameManager.currentProfile._winCounter = Core.GameConstants.rateShowPeriod - 1;
		Assert.False(GameManager.IsNeedShowRate());
		GameManager.currentProfile._winCounter++;
		Assert.True(GameManager.IsNeedShowRate());
	}

	[Fact]
	public void ASwitchToTheActiveStateDoesNothing()
	{
		var menu = find("MainMenu");
		// The switch creates nothing: the same MainMenu object stays and no window is added.
		gm.switchState(State.MainMenu);
		frames(1);
		Assert.Equal(1, gm.windowManager.count);
		Assert.Same(menu, find("MainMenu"));
	}
}
