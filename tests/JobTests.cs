/*
 * Checks one behaviour of the game scripts per test: tile cloning and shuffling, the countdown and
 * score, winning, effect timers, pause keys, HUD placement, the interstitial clock, the joystick,
 * sound and SetupScale. Tests that need a level start from Play.Level, which resets the shared
 * static screen and input state and runs one frame, then step further frames of 0.02 s and read
 * GameGUI's static fields.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the scripts.</summary>
public class JobTests {
	[Fact]
	public void LevelStartClonesTheFileTilesUnderTheirNamesAndShufflesTheirPlaces() {
		Play.Level(0, 0);

		GameObject[] tiles = GameGUI.arrayTilesInPuzzle.Take(GameGUI.puzzletiles).ToArray();
		Assert.Equal(new[] { "cube_bamboo_1_1", "cube_bamboo_1_2", "cube_circle_1_1", "cube_circle_1_2" }, tiles.Select(tile => tile.name));
		Assert.All(tiles, tile => Assert.True(tile.active && tile.GetComponent<TilesScript>() != null));
		Assert.False(GameGUI.arrayTiles[0].active);
		// GameObject.Find skips inactive objects, so with the file tile hidden, the active clone
		// under the same name is the one found.
		Assert.Same(tiles[0], GameObject.Find("cube_bamboo_1_1"));
		// adjustx=5 stands before the last two tiles only.
		float[] xs = tiles.Select(tile => tile.transform.position.x).OrderBy(x => x).ToArray();
		// Places are compared in sorted order because the shuffle may swap them among the tiles.
		Assert.Equal(new[] { 0, 0.895, 1.79, 2.685 }, xs.Select(x => Math.Round(x, 4)));
		Assert.Equal((3600, 4400, 5200), (GameGUI.star1Points, GameGUI.star2Points, GameGUI.star3Points));
		Assert.Equal(60, Camera.main.fov);
		Assert.Equal("6", RenderSettings.skybox.name);
	}

	[Fact]
	public void WithNoLevelChosenTheFirstLevelIsTakenAndStartGameAskedFor() {
		Play.Level(-1, -1);
		Assert.Equal("startGame", Application.requestedLevel);
		Assert.Equal((0, 0), (GameGUI.globalChapter, GameGUI.globalLevel));

		Scene.Load();
		Assert.Equal(4, GameGUI.puzzletiles);
	}

	[Fact]
	public void CounterFallsEveryHundredthOfASecondAndUpdateScoreBanksIt() {
		GameGUI gui = Play.Level(0, 0);
		Assert.Equal("3000", gui.spriteText.text);
		// Two frames of 0.02 s take 3000 down to 2996, one point per 0.01 s.
		Play.Frames(2);
		Assert.Equal("2996", gui.spriteText.text);

		GameGUI.totalPoints = 1000;
		GameGUI.timedOut = true;
		// Expected banking: 1000 + 2996 = 3996 in totalPoints, the counter back at 3000 and
		// timedOut cleared.
		gui.updateScore();
		Assert.Equal((3996, 3000, false), (GameGUI.totalPoints, GameGUI.counter, GameGUI.timedOut));
		Assert.Equal("3996", gui.spriteTextScore.text);
	}

	[Fact]
	public void LevelIsWonOnceNoPuzzleTileIsActive() {
		GameGUI gui = Play.Level(0, 0);
		for (int i = 0; i < GameGUI.puzzletiles; i++) GameGUI.arrayTilesInPuzzle[i].SetActive(false);

		gui.checkPuzzleTilesWon();

		Assert.True(GameGUI.showWin);
		Assert.InRange(GameGUI.starsWon, 1, 3);
	}

	[Fact]
	public void ShownHideEffectsAreSwitchedOffAfterTheirDelays() {
		Play.Level(0, 0);
		GameObject[] shown = { GameGUI.characterhideeffect1, GameGUI.characterhideeffect2, GameGUI.circlehideeffect1,
			GameGUI.circlehideeffect2, GameGUI.dragonhideeffect1, GameGUI.dragonhideeffect2 };
		GameObject[] bamboo = { GameGUI.bamboohideeffect1, GameGUI.bamboohideeffect2 };
		foreach (GameObject effect in shown.Concat(bamboo)) effect.SetActive(true);
		GameGUI.showingCharacterEffect = GameGUI.showingCircleEffect = GameGUI.showingDragonEffect = GameGUI.showingBambooEffect = true;
		GameGUI.hideCharacterDelayTime = GameGUI.hideCircleDelayTime = GameGUI.hideDragonDelayTime = GameGUI.hideBambooDelayTime = 0;

		// Counting from when the flags are set, the bamboo pair must still be on after 35 frames
		// (0.7 s) and off by 45 (0.9 s); the other six go off between 45 and 55 frames (1.1 s).
		Play.Frames(35);
		Assert.All(shown.Concat(bamboo), effect => Assert.True(effect.active));
		Play.Frames(10);
		Assert.All(bamboo, effect => Assert.False(effect.active));
		Assert.All(shown, effect => Assert.True(effect.active));
		Play.Frames(10);
		Assert.All(shown, effect => Assert.False(effect.active));
		// The bamboo pair in use is the one ending in "s"; the first pair was switched off in Awake.
		Assert.Equal("bambooHideEffect1s", GameGUI.bamboohideeffect1.name);
		Assert.Null(GameObject.Find("bambooHideEffect1"));
	}

	[Fact]
	public void EscapeAsksForAPauseAndThePausedGameHidesTheJoystick() {
		GameGUI gui = Play.Level(0, 0);
		Play.Key(KeyCode.Escape);
		Assert.True(GameGUI.escPaused);

		GameGUI.gamePaused = true;
		Play.Frames(1);
		Assert.False(gui.joystick.active);
		GameGUI.gamePaused = false;
		Play.Frames(1);
		Assert.True(gui.joystick.active);
	}

	[Fact]
	public void HudTextsArePlacedFromTheScreenAndMovedWhenItChanges() {
		GameGUI gui = Play.Level(0, 0);
		// At 1024 × 768 the counter sits 20 px in from the right and 80 px below the top, and the
		// score is centred: 1004 and 512 across, 688 up.
		Play.At(1004, 688, 0, gui.spriteText.position);
		Play.At(512, 688, 0, gui.spriteTextScore.position);
		Assert.Same(gui.skinIPhone4, GUI.skin);

		Screen.width = 768;
		Screen.height = 1024;
		GameGUI.totalPoints = 75;
		Play.Frames(1);
		// One frame after the screen turns to 768 × 1024, the same margins give 748, 384 and 944.
		Play.At(748, 944, 0, gui.spriteText.position);
		Play.At(384, 944, 0, gui.spriteTextScore.position);
		Assert.Equal("75", gui.spriteTextScore.text);
	}

	[Fact]
	public void SecondsSinceLastInterstitialCountFromItsTimestamp() {
		int now = GameGUI.GetCurrentTime();
		Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - now, 0, 1);
		GameGUI.lastInterstitialTime = now - 90;
		Assert.InRange(GameGUI.SecondsSinceLastInterstitial(), 90, 91);
	}

	[Fact]
	public void JoystickGivesAngleAndForceFadesAndADoublePressResetsTheCamera() {
		GameGUI gui = Play.Level(0, 0);
		JoystickCircle stick = gui.joystickSingle;
		GUITexture[] thumbs = stick.GetComponentsInChildren(typeof(GUITexture)).Cast<GUITexture>().ToArray();
		Play.Frames(5);
		Play.Mouse(500, 400);
		// Held 60 px right of the press, the stick gives angle π/2 and force 60/102.4, and the
		// finger texture moves 60 px with it.
		Play.Mouse(560, 400);
		Assert.Equal(Math.PI / 2, stick.outputAngleRad, 5);
		Assert.Equal(60 / 102.4, stick.outputForce, 5);
		Assert.Equal(60, thumbs[1].pixelInset.x);
		Play.Frames(25);
		Assert.All(thumbs, thumb => Assert.Equal(0.5f, thumb.color.a));

		Play.Release();
		Play.Frames(25);
		Assert.Equal(0, stick.outputForce);
		Assert.All(thumbs, thumb => Assert.Equal(0, thumb.color.a));
		Assert.Equal(0, thumbs[1].pixelInset.x);

		Camera.main.fov = 30;
		gui.centroCamera.transform.rotation = Quaternion.Euler(10, 20, 30);
		Play.Mouse(500, 400);
		Play.Release();
		// Press, release and press on consecutive frames count as a double press, which resets the
		// field of view to 60 and the pivot to Euler(0, 0, 0).
		Play.Mouse(500, 400);
		Assert.Equal(60, Camera.main.fov);
		Assert.Equal(Quaternion.Euler(0, 0, 0), gui.centroCamera.transform.rotation);
		// Held on after the double press, the button drives the joystick and resets nothing more.
		Camera.main.fov = 30;
		Play.Mouse(500, 400);
		Play.Mouse(560, 400);
		Assert.Equal(30, Camera.main.fov);
		Assert.Equal(60 / 102.4, stick.outputForce, 5);
	}

	[Fact]
	public void SoundEffectIsMadeOnceAndPlaysEachSoundsClip() {
		Play.Level(0, 0);
		// Static state outlives a test, so any SoundEffect left by an earlier test is removed, and
		// Play has to create a new one.
		if (GameObject.Find("SoundEffect") != null) UnityEngine.Object.Destroy(GameObject.Find("SoundEffect"));
		PlayerPrefs.SetInt("SoundOn", 0);

		SoundEffect.Play(Sound.bamboo);
		GameObject me = GameObject.Find("SoundEffect");
		AudioSource audio = me.GetComponent<AudioSource>();
		Assert.Equal("bamboo-tile", audio.clip.name);
		Assert.True(audio.isPlaying);
		Assert.Equal(0.6f, audio.volume);
		SoundEffect.Stop();
		Assert.False(audio.isPlaying);

		// The object must survive the scene load, and since AudioSource.Play here sets isPlaying
		// only when a clip is set, the loop checks that each Sound has a clip.
		Scene.Load();
		foreach (Sound sound in Enum.GetValues<Sound>()) {
			SoundEffect.Play(sound);
			Assert.Same(me, GameObject.Find("SoundEffect"));
			Assert.True(audio.isPlaying, sound + " has no clip");
		}
	}

	[Fact]
	public void SetupScaleFitsAnIPhoneTextureToAnIPadScreen() {
		// 1024 × 768 is 4:3; the expected y of 4/9 is 0.5 × 8/9, and 8/9 = (4/3) / (3/2), while x
		// stays 1.
		Play.At(1, 4 / 9f, 1, Play.Scaled(1024, 768, SetupScale.AspectRatioExtended.iPhones, SetupScale.ScaleModeExtended.ScaleToFit));
	}
}
