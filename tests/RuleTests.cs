/*
 * Checks the rules under the jobs: level-line parsing, shuffle and rotation codes, star
 * thresholds, special levels, small screens, countdown edges, pause keys, joystick force types,
 * double press, snap view, area resizing, touch ownership, the stored sound setting and
 * SetupScale's other branches. Each test loads its own level or scene through Play, because the
 * scripts keep static state between tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests {
	[Fact]
	public void LevelLinesCloneTilesAndAdjustValuesApplyOnlyToLaterLines() {
		GameGUI gui = Play.Level(0, 0);
		int before = GameGUI.puzzletiles;
		// Adjust values apply only to the lines after them: adjustx is 0 for the first tile, then
		// 2, and adjustgz becomes 5 before the last tile.
		gui.processPuzzleLine("adjustx=0");
		gui.processPuzzleLine("cameraPivotRot=(0,100,0)");
		// Tile 2 is the third file tile, cube_bamboo_1_3. Its (10, 0, −5) becomes (1.79, 0,
		// −0.895) at 0.179 per unit, L turns it to Euler(0, 270, 0), and the trailing \r is
		// ignored.
		gui.processPuzzleLine("tile=2|(10,0,-5)|L\r");
		gui.processPuzzleLine(" adjustx = 2");
		// With adjustx 2, the x of 10 becomes 12 × 0.179 = 2.148, and tilex takes its rotation as
		// three angles.
		gui.processPuzzleLine("tilex=3|(10,0,-5)|(0,90,0)");
		gui.processPuzzleLine("adjustgz=5");
		gui.processPuzzleLine("tile=4|(0,0,0)|B");
		// None of "speed", "tile" with no value, or a line starting with "=" adds a tile, so only
		// three are counted below; the last tile sits at (2 × 0.179, 0, 5 × 0.179).
		gui.processPuzzleLine("speed=3");
		gui.processPuzzleLine("tile");
		gui.processPuzzleLine("=tile=5|(0,0,0)|B");
		gui.processPuzzleLine("cameraFOV=50");

		Assert.Equal(before + 3, GameGUI.puzzletiles);
		GameObject[] added = GameGUI.arrayTilesInPuzzle.Skip(before).Take(3).ToArray();
		Assert.Equal("cube_bamboo_1_3(Clone)", added[0].name);
		Play.At(1.79f, 0, -0.895f, added[0].transform.position);
		Assert.Equal(Quaternion.Euler(0, 270, 0), added[0].transform.rotation);
		Play.At(2.148f, 0, -0.895f, added[1].transform.position);
		Assert.Equal(Quaternion.Euler(0, 90, 0), added[1].transform.rotation);
		Play.At(0.358f, 0, 0.895f, added[2].transform.position);
		// The pivot's y of 100 is scaled by the same 0.179 as tile coordinates.
		float pivotY = 100;
		pivotY *= .179f;
		Assert.Equal(Quaternion.Euler(0, pivotY, 0), gui.centroCamera.transform.rotation);
		Assert.Equal((50f, 50f, 50f), (Camera.main.fov, GameGUI.originalFOV, gui.joystickSingle.cameraFOV));
	}

	[Fact]
	public void ShuffleCanMoveTheLastTileOfTheFile() {
		bool moved = false;
		// The shuffle is random, so up to 40 loads are tried until the last tile leaves its file
		// place at 2.685.
		for (int load = 0; load < 40 && !moved; load++) {
			Play.Level(0, 0);
			moved = Math.Round(GameGUI.arrayTilesInPuzzle[3].transform.position.x, 4) != 2.685;
		}
		Assert.True(moved);
	}

	[Fact]
	public void RotationCodesMapToFacesAndTiltsAndUnknownCodesGiveNone() {
		GameGUI gui = Play.Level(0, 0);
		Assert.Equal(Quaternion.Euler(90, 270, 0), gui.getQuaternionEuler("D"));
		Assert.Equal(Quaternion.Euler(-45, 180, 0), gui.getQuaternionEuler("-45x"));
		Assert.Equal(Quaternion.Euler(15, 90, 0), gui.getQuaternionEuler("15y"));
		// getQuaternionEuler does not trim, so " L" counts as unknown and gives Euler(0, 0, 0),
		// while "L" maps to (0, 270, 0) in tile lines.
		Assert.Equal(Quaternion.Euler(0, 0, 0), gui.getQuaternionEuler(" L"));
	}

	[Fact]
	public void StarThresholdsDropFiveAPairEachLevelAndLoseAnOddTile() {
		Play.Level(0, 10);
		Assert.Equal(3, GameGUI.puzzletiles);
		// The expected numbers fit 1800, 2200 and 2600 per pair, less 5 per level: three tiles
		// make one pair, so 1800 − 5 × 10 = 1750, while level 0's two pairs give 2 × 1800 = 3600.
		Assert.Equal((1750, 2150, 2550), (GameGUI.star1Points, GameGUI.star2Points, GameGUI.star3Points));
	}

	[Fact]
	public void SpecialLevelsShowTheirEffectUnderTheirChaptersSkyboxAndAMissingFileLeavesThePuzzleEmpty() {
		var levels = new[] { (0, 18, "surprise5Effect", "6"), (1, 19, "christmasEffect", "4"), (2, 11, "enchantedEffect", "1"),
			(3, 5, "dragonRingEffect", "5"), (3, 20, "fountainEffect", "5") };
		foreach ((int chapter, int level, string effect, string skybox) in levels) {
			Play.Level(chapter, level);
			foreach ((_, _, string other, _) in levels) Assert.Equal(other == effect, GameObject.Find(other) != null);
			Assert.Equal(skybox, RenderSettings.skybox.name);
			Assert.Equal((0, 0, 0), (GameGUI.puzzletiles, GameGUI.star1Points, GameGUI.star3Points));
			Assert.All(GameGUI.arrayTiles.Take(GameGUI.totaltiles), tile => Assert.False(tile.active));
			// Only in chapter 1 does the last file tile, index 179 of 180, carry the Tile_Arcoiris
			// material.
			Assert.Equal(chapter == 1, GameGUI.arrayTiles[179].GetComponent<Renderer>().material?.name == "Tile_Arcoiris");
		}
	}

	[Fact]
	public void SmallScreensGetMorePointsHalfSizeTextAndTheSmallSkin() {
		GameGUI gui = Play.Level(0, 0, 480, 320);
		// At 480 × 320 the counter starts at 3250, not 3000, and the half-size text sits 20 px
		// from the right and 40 px below the top: 460, 280.
		Assert.Equal("3250", gui.spriteText.text);
		Assert.Equal((0.5f, 0.5f), (gui.spriteText.customScale, gui.spriteTextScore.customScale));
		Play.At(460, 280, 0, gui.spriteText.position);
		Assert.Same(gui.skinIPhone3, GUI.skin);
	}

	[Fact]
	public void CountdownFreezesWhilePausedOrInSnapViewStopsAtZeroAndBlanksWhenFinished() {
		GameGUI gui = Play.Level(0, 0);
		GameGUI.gamePaused = true;
		Play.Frames(3);
		GameGUI.gamePaused = false;
		SnapView.isSnapView = true;
		Play.Frames(3);
		SnapView.isSnapView = false;
		Assert.Equal(3000, GameGUI.counter);

		GameGUI.counter = 1;
		Play.Frames(2);
		// From 1, two frames at two points each would reach −3, but the counter stops at 0 and
		// timedOut is set.
		Assert.Equal((0, true), (GameGUI.counter, GameGUI.timedOut));
		Assert.Equal("0", gui.spriteText.text);
		GameGUI.playedTimeOutSound = true;
		Play.Frames(1);
		Assert.True(GameGUI.playedTimeOutSound);

		GameGUI.gameFinished = true;
		Play.Frames(1);
		Assert.Equal("", gui.spriteText.text);
	}

	[Fact]
	public void LevelIsNotWonWhileOneTileIsActive() {
		GameGUI gui = Play.Level(0, 0);
		for (int i = 1; i < GameGUI.puzzletiles; i++) GameGUI.arrayTilesInPuzzle[i].SetActive(false);
		gui.checkPuzzleTilesWon();
		Assert.Equal((false, 0), (GameGUI.showWin, GameGUI.starsWon));
	}

	[Fact]
	public void PauseKeysAskWhilePlayingClearWhilePausedAndEscapeLeavesAFinishedGame() {
		GameGUI gui = Play.Level(0, 0);
		Play.Key(KeyCode.Menu);
		Assert.True(GameGUI.escPaused);
		GameGUI.gamePaused = true;
		Play.Key(KeyCode.Pause);
		Assert.False(GameGUI.escPaused);

		gui.OnApplicationPause(true);
		Assert.False(GameGUI.escPaused);
		GameGUI.gamePaused = false;
		gui.OnApplicationPause(false);
		// OnApplicationPause(true) leaves escPaused clear while the game is paused;
		// OnApplicationPause(false) during play sets it.
		Assert.True(GameGUI.escPaused);

		Assert.Null(Application.requestedLevel);
		GameGUI.gameFinished = true;
		GameGUI.currentChoose = 2;
		Play.Key(KeyCode.Escape);
		Assert.Equal(("MainMenu", 0), (Application.requestedLevel, GameGUI.currentChoose));
	}

	[Fact]
	public void ForceFollowsItsTypeInsideTheRimAndIsOnePastIt() {
		JoystickCircle stick = Play.Level(0, 0).joystickSingle;
		Play.Mouse(500, 400);
		var forces = new[] { (JoystickCircle.OutputForceType.Linear, 0.5), (JoystickCircle.OutputForceType.Cubic, 0.25),
			(JoystickCircle.OutputForceType.Exponential, (Math.Exp(0.5) - 1) / (Math.E - 1)) };
		foreach ((JoystickCircle.OutputForceType type, double force) in forces) {
			stick.forceOutputType = type;
			// The hold is 51.2 px above the press, half of the 102.4 px at which force reaches 1:
			// Linear gives 0.5, Cubic 0.25 and Exponential (e^0.5 − 1)/(e − 1), about 0.3775.
			Play.Mouse(500, 451.2f);
			Assert.Equal(force, stick.outputForce, 5);
		}
		// 200 px to the left is past the rim: force caps at 1, the angle is −π/2 and the finger
		// texture stops at −102.4 px.
		Play.Mouse(300, 400);
		Assert.Equal(1, stick.outputForce);
		Assert.Equal(-Math.PI / 2, stick.outputAngleRad, 5);
		GUITexture finger = (GUITexture)stick.GetComponentsInChildren(typeof(GUITexture))[1];
		Assert.Equal(-102.4, finger.pixelInset.x, 3);
		Assert.Equal(0, finger.pixelInset.y, 3);
	}

	[Fact]
	public void OnlyASecondPressWithinTheWindowResetsTheCamera() {
		GameGUI gui = Play.Level(0, 0);
		Play.Mouse(500, 400);
		Play.Release();
		// Twenty idle frames (0.4 s) put the second press outside the double-press window, so the
		// field of view of 30 is not reset.
		Play.Frames(20);
		Camera.main.fov = 30;
		Play.Mouse(500, 400);
		Play.Release();
		gui.resetDoubleClickTimer();
		Play.Mouse(600, 400);
		Play.Mouse(600, 500);
		Assert.Equal(30, Camera.main.fov);
		// Holding 100 px straight up from (600, 400) gives angle 0; the angle is measured from the
		// upward axis, so a move to the right gives π/2.
		Assert.Equal(0, gui.joystickSingle.outputAngleRad, 5);
	}

	[Fact]
	public void SnapViewResetsTheJoystickAndIgnoresInput() {
		JoystickCircle stick = Play.Level(0, 0).joystickSingle;
		Play.Mouse(500, 400);
		Play.Mouse(560, 400);
		SnapView.isSnapView = true;
		Play.Mouse(500, 450);
		Assert.Equal((0f, 0f), (stick.outputForce, stick.outputAngleRad));
		Play.Mouse(560, 400);
		Assert.Equal(0, stick.outputForce);
	}

	[Fact]
	public void PressesOutsideTheAreaAreIgnoredUntilItIsResizedToTheScreen() {
		JoystickCircle stick = Play.Level(0, 0).joystickSingle;
		Screen.width = 2048;
		Play.Mouse(1500, 400);
		Play.Mouse(1560, 400);
		// The joystick area keeps the width it was set up with, so a press at x 1500 on a 2048 px
		// screen is ignored until ResizeJoystickArea runs.
		Assert.Equal(0, stick.outputForce);
		Play.Release();

		stick.ResizeJoystickArea();
		Play.Mouse(1500, 400);
		Play.Mouse(1560, 400);
		Assert.True(stick.outputForce > 0);
	}

	[Fact]
	public void TouchOwnsTheJoystickFromItsFirstFrameUntilItLifts() {
		JoystickCircle stick = Play.Level(0, 0).joystickSingle;
		Input.touches.Add(new Touch { position = new Vector2(500, 400), fingerId = 3, phase = TouchPhase.Began });
		Play.Frames(1);
		Input.touches[0] = new Touch { position = new Vector2(500, 450), fingerId = 3, phase = TouchPhase.Moved };
		Play.Frames(1);
		// A 50 px move up from where the touch began gives angle 0 and force 50/102.4.
		Assert.Equal((0f, 50 / 102.4f), (stick.outputAngleRad, stick.outputForce));
		Assert.Equal(3, stick.lastFingerId);
		// A second finger leaves the joystick with the first.
		Input.touches.Add(new Touch { position = new Vector2(800, 200), fingerId = 4, phase = TouchPhase.Began });
		Play.Frames(1);
		Assert.Equal((0f, 50 / 102.4f, 3), (stick.outputAngleRad, stick.outputForce, stick.lastFingerId));

		Input.touches.Clear();
		Play.Frames(1);
		Assert.Equal((0f, -1), (stick.outputForce, stick.lastFingerId));
	}

	[Fact]
	public void StoredSoundOnOfOneMutesAndClickPlaysAtHalfVolume() {
		Play.Level(0, 0);
		if (GameObject.Find("SoundEffect") != null) UnityEngine.Object.Destroy(GameObject.Find("SoundEffect"));
		// A stored value of 1 mutes: the clip is loaded and the volume set to 0.5, but nothing
		// plays. The finally block restores 0 and removes the object for later tests.
		PlayerPrefs.SetInt("SoundOn", 1);
		try {
			SoundEffect.Play(Sound.click);
			AudioSource audio = GameObject.Find("SoundEffect").GetComponent<AudioSource>();
			Assert.Equal(("click", false, 0.5f), (audio.clip.name, audio.isPlaying, audio.volume));
		} finally {
			PlayerPrefs.SetInt("SoundOn", 0);
			UnityEngine.Object.Destroy(GameObject.Find("SoundEffect"));
		}
	}

	[Fact]
	public void SetupScaleFillsWidensAndLeavesOtherCasesAlone() {
		// ScaleToFill widens x by 9/8, the inverse of the 8/9 that ScaleToFit applies to y in the
		// same case.
		Play.At(1.125f, 0.5f, 1, Play.Scaled(1024, 768, SetupScale.AspectRatioExtended.iPhones, SetupScale.ScaleModeExtended.ScaleToFill));
		Play.At(1, 0.5f, 1, Play.Scaled(960, 640, SetupScale.AspectRatioExtended.iPad, SetupScale.ScaleModeExtended.ScaleToFit));
		Play.At(1, 0.5f, 1, Play.Scaled(1000, 700, SetupScale.AspectRatioExtended.iPhones, SetupScale.ScaleModeExtended.ScaleToFit));
		Play.At(1, 0.5f, 1, Play.Scaled(1024, 768, SetupScale.AspectRatioExtended.iPhones, SetupScale.ScaleModeExtended.NAN));

		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		// Debug.LogError writes to Console.Error, so that stream is redirected to catch the
		// message and restored in finally.
		Console.SetError(errors);
		try {
			Play.At(1, 0.5f, 1, Play.Scaled(1024, 768, SetupScale.AspectRatioExtended.NAN, SetupScale.ScaleModeExtended.ScaleToFit));
		} finally {
			Console.SetError(console);
		}
		Assert.Contains("Current Aspect Ratio should be set to use scaling!", errors.ToString());
	}
}
