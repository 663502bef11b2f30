// The game's state flow from the start (splash, menu, intro, tutorial, pause, idle, cheats,
// credits, fades, sound, analytics), driven through the scene like a person would.
using UnityEngine;
using UnityEngine.UI;
using System;
using Xunit;
using States = GameMasterModel.GameStates;

/// <summary>
/// Drives the game only through ScriptPlayer commands such as wait, click, tap, touch, key, drag
/// and model, and checks the model's state and the UI after each step.
/// </summary>
public class FlowTests
{
	static void ToMainMenu(Scene scene)
	{
		// Calls the model's StartMainMenu directly after a second of the splash, without pressing
		// anything.
		scene.Play("wait 1", "model StartMainMenu", "wait 1");
	}

	static float FaderAlpha()
	{
		return ScriptPlayer.Find("Canvas/ScreenFader").GetComponent<Image>().color.a;
	}

	[Fact]
	public void NewGameFadesThroughEveryDioramaToTheFirstSandDesert()
	{
		// Log captures the output so the analytics lines can be searched once the run is over.
		using (var log = new Log())
		using (var scene = new Scene())
		{
			Assert.Equal(States.SPLASH, scene.Model.GameState);
			ToMainMenu(scene);
			Assert.Equal(States.MAINMENU, scene.Model.GameState);
			scene.Play("model StartGame", "wait 1");
			Assert.Equal(States.INTRO, scene.Model.GameState);

			GameObject[] dioramas = ScriptPlayer.Find("Canvas/IntroScreen").GetComponent<IntroScreen>().dioramas;
			for (int i = 0; i < dioramas.Length; i++)
			{
				Assert.True(dioramas[i].activeSelf);
				Assert.Equal(States.INTRO, scene.Model.GameState);
				// 0.3 s after each press the fader is mid-fade, alpha between 0.4 and 0.8; the
				// further 0.7 s lets it finish before the next diorama is checked.
				scene.Play("click Canvas/IntroScreen NextButton", "wait 0.3");
				Assert.InRange(FaderAlpha(), 0.4f, 0.8f);
				scene.Play("wait 0.7");
			}
			Assert.Equal(0f, FaderAlpha());
			Assert.Equal(States.MAP, scene.Model.GameState);
			Assert.NotNull(GameObject.Find("Desert(Clone)"));
			Assert.Equal(1, scene.Model.GenerationManager.CurrentDesertNumber);
			Assert.Equal(GenerationManager.DesertType.SANDDESERT, scene.Model.GenerationManager.CurrentDesertType);

			// Each state reached is reported as a screen name line ending in a newline.
			foreach (string state in new[] { "SPLASH", "MAINMENU", "INTRO", "MAP" })
				Assert.Contains("[GA] screen name=" + state + "\n", log.ToString());
		}
	}

	[Theory]
	[InlineData(true, States.INTRO)]
	[InlineData(false, States.MAINMENU)]
	public void TutorialEndsAtItsCityGate(bool isNewGame, States after)
	{
		using (var scene = new Scene())
		{
			ToMainMenu(scene);
			scene.Play("model StartTutorial " + isNewGame, "wait 1");
			Assert.Equal(States.TUTORIAL, scene.Model.GameState);
			Assert.True(scene.Model.IsTutorial);
			Assert.NotNull(ScriptPlayer.Find("Tutorial(Clone)/City"));

			// Tapping the tutorial city and waiting 25 s ends the tutorial: a new game goes on to
			// INTRO, otherwise it returns to MAINMENU, and the tutorial object is gone.
			scene.Play("tap Tutorial(Clone)/City", "wait 25");
			Assert.Equal(after, scene.Model.GameState);
			Assert.False(scene.Model.IsTutorial);
			Assert.Null(GameObject.Find("Tutorial(Clone)"));
		}
	}

	[Fact]
	public void PauseButtonPausesOnceAndBlocksASecondPressWhileFading()
	{
		int fades = 0;
		Action count = () => fades++;
		using (var scene = new Scene())
		{
			scene.NewGame();
			// Counts fade-in events: the second press at 0.2 s falls inside the first fade and
			// must not start another.
			Interface.UiFadeInEvent += count;
			scene.Play("click Canvas/DesertUI Pause", "wait 0.2", "click Canvas/DesertUI Pause", "wait 1");
			Interface.UiFadeInEvent -= count;
			Assert.Equal(1, fades);
			Assert.Equal(States.PAUSE, scene.Model.GameState);

			scene.Play("model StopPause", "wait 1");
			Assert.Equal(States.MAP, scene.Model.GameState);
			// After the pause is left, state switches are allowed again and the fader is clear.
			Assert.True(scene.Model.CanSwitchState);
			Assert.Equal(0f, FaderAlpha());
		}
	}

	[Fact]
	public void IdleTimeReturnsToMainMenuAndATouchRestartsTheCount()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			// Everything that could change the state on its own is put away, so only idleness can.
			Scene.PutAway(typeof(CloudMovement), typeof(DesertEventTrigger), typeof(MapHarverserDrone), typeof(BorderPatrolView));

			// A touch restarts the count: 300 s after it the game is still on the map.
			scene.Play("touch 5 5", "wait " + (SceneBuilder.IdleThreshold - 5f));
			Assert.Equal(States.MAP, scene.Model.GameState);

			// The next 10 s take the total 5 s past the threshold, and the game returns to the
			// menu.
			scene.Play("wait 10");
			Assert.Equal(States.MAINMENU, scene.Model.GameState);
			Assert.True(scene.Model.CanSwitchState);
			Assert.Null(GameObject.Find("Desert(Clone)"));
		}
	}

	/// <summary>A city or a screen left idle returns to the main menu too, and the saved game goes on from there.</summary>
	[Theory]
	[InlineData(States.CITY, "key C")]
	[InlineData(States.DEPORTATION, "model StartDeportation")]
	[InlineData(States.INTRO, "click Canvas/DesertUI Pause", "wait 1", "model StartMainMenu", "wait 1", "model StartGame")]
	public void IdleCitiesAndScreensReturnToMainMenuAndTheSavedGameGoesOn(States idle, params string[] steps)
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			// The steps bring the game into the state being tested; the INTRO case pauses, goes to
			// the menu and starts the game again.
			scene.Play(steps);
			scene.Play("wait 1");
			Assert.Equal(idle, scene.Model.GameState);

			scene.Play("wait " + SceneBuilder.IdleThreshold);
			Assert.Equal(States.MAINMENU, scene.Model.GameState);
			Assert.True(scene.Model.CanSwitchState);

			// ContinueGame brings back the saved game on the map, where the tap can move the
			// player.
			scene.Play("model ContinueGame", "wait 1", "tap 85 70", "wait 2");
			Assert.Equal(States.MAP, scene.Model.GameState);
			Assert.NotEqual(new Vector3(75f, 0f, 75f), ScriptPlayer.Find("Desert(Clone)/Player").transform.position);
		}
	}

	[Fact]
	public void CheatKeysAndButtonsOnlyWorkWhileActive()
	{
		using (var scene = new Scene())
		{
			scene.NewGame();
			Cheats cheats = ScriptPlayer.Find("Canvas/Cheats").GetComponent<Cheats>();
			// cheatButtons[1] stays hidden until the toggle button is pressed, and a second press
			// hides it again.
			Assert.False(cheats.cheatButtons[1].activeSelf);
			scene.Play("click Canvas/Cheats ButtonToggleCheats");
			Assert.True(cheats.cheatButtons[1].activeSelf);
			scene.Play("click Canvas/Cheats ButtonToggleCheats");
			Assert.False(cheats.cheatButtons[1].activeSelf);

			WaterManagerModel water = scene.Model.StatsManager.WaterManager;
			water.CurrentWater = 50f;
			// The W cheat adds 5 water, taking 50 to about 55, less whatever drains in that frame.
			scene.Play("key W");
			Assert.InRange(water.CurrentWater, 54.9f, 55f);

			// With isActive false, W, C and the toggle are all ignored: water only drains, the
			// state stays MAP and the buttons stay hidden.
			cheats.isActive = false;
			scene.Play("key W", "key C", "click Canvas/Cheats ButtonToggleCheats", "wait 1");
			Assert.InRange(water.CurrentWater, 54.5f, 54.9f);
			Assert.Equal(States.MAP, scene.Model.GameState);
			Assert.False(cheats.cheatButtons[1].activeSelf);

			cheats.isActive = true;
			scene.Play("key C", "wait 1");
			Assert.Equal(States.CITY, scene.Model.GameState);
		}
	}

	[Fact]
	public void CreditsScrollToTheEndAndStopAtADrag()
	{
		using (var scene = new Scene())
		{
			ScrollRect scroll = ScriptPlayer.Find("Canvas/Credits").GetComponent<ScrollRect>();
			scene.Play("wait 11");
			// After 11 s the credits have scrolled all the way to the end.
			Assert.Equal(1f, scroll.horizontalNormalizedPosition);

			// Shown again, they start over; a drag leaves them where they are.
			scroll.gameObject.SetActive(false);
			scroll.gameObject.SetActive(true);
			scene.Play("wait 2");
			float at = scroll.horizontalNormalizedPosition;
			Assert.InRange(at, 0.1f, 0.3f);
			// A drag stops the automatic scroll, so two more seconds leave the position where it
			// was.
			scene.Play("drag Canvas/Credits Canvas/Credits", "wait 2");
			Assert.Equal(at, scroll.horizontalNormalizedPosition);
		}
	}

	[Fact]
	public void MenuAnimationPlaysAndInfoClosesAtTheNextPress()
	{
		using (var scene = new Scene())
		{
			scene.Play("wait 1");
			Assert.True(ScriptPlayer.Find("Canvas/MenuAnimation").GetComponent<Animation>().isPlaying);

			scene.Play("click Canvas/Info OnPointerClick", "wait 0.1");
			Assert.NotNull(ScriptPlayer.Find("Canvas/Info/InfoText"));
			// Any touch closes the info text.
			scene.Play("touch 5 5", "wait 0.1");
			Assert.False(GameObject.Find("Canvas/Info").transform.Find("InfoText").gameObject.activeSelf);
		}
	}

	[Fact]
	public void GameOverAndWinReachAnalytics()
	{
		using (var log = new Log())
		using (var scene = new Scene())
		{
			scene.NewGame();
			scene.Play("model StartGameOver WATER", "wait 1");
			Assert.Equal(States.GAMEOVER, scene.Model.GameState);
			// The game over sends its cause as the action; the second scene checks that the F key
			// reaches END_GAME and sends a GameWon event.
			Assert.Contains("[GA] event category=GameOver action=WATER label=1", log.ToString());
		}
		using (var log = new Log())
		using (var scene = new Scene())
		{
			scene.NewGame();
			scene.Play("key F", "wait 1");
			Assert.Equal(States.END_GAME, scene.Model.GameState);
			Assert.Contains("[GA] event category=GameWon action=Glider:", log.ToString());
		}
	}

	[Fact]
	public void SoundsFollowTheirTransformAndOneShotsAreRemovedWhenDone()
	{
		using (var scene = new Scene())
		{
			scene.Play("wait 1");
			AudioClip clip = new AudioClip { length = 1f };
			Transform mover = new GameObject("Mover").transform;
			// The 1 s one-shot is played on mover and follows it, while the looping source with no
			// clip stays at its fixed position.
			AudioSource oneShot = AudioManagerModel.Current.Play(clip, mover, AudioManagerModel.AudioType.SFX3D);
			AudioSource loop = AudioManagerModel.Current.Play(null, new Vector3(1, 2, 3), AudioManagerModel.AudioType.SFX2D, true);
			mover.position = new Vector3(10, 0, 0);
			Assert.Equal(mover.position, oneShot.transform.position);
			Assert.Equal(new Vector3(1, 2, 3), loop.transform.position);
			scene.Play("wait 1.2");
			// After 1.2 s the one-shot's object has been destroyed, so Unity's null comparison is
			// true, while the loop is still there.
			Assert.True(oneShot == null);
			Assert.True(loop != null);

			AudioSource music = GameObject.Find("Scripts").GetComponent<AudioSource>();
			music.volume = 0f;
			// With the music silenced first, FadeBack brings it back: about halfway after 0.5 s,
			// between 0.3 and 0.7, and full after 1.1 s.
			PrototypeSound.Current.FadeBack(1f, 1f);
			scene.Play("wait 0.5");
			Assert.InRange(music.volume, 0.3f, 0.7f);
			scene.Play("wait 0.6");
			Assert.Equal(1f, music.volume);
		}
	}
}
