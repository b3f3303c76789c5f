/*
 * Loads and steps the level scene for the tests as Program does, with helpers for a key press,
 * mouse hold and release, a one-object SetupScale scene and a position check.
 */
using UnityEngine;
using Xunit;

// The scripts keep static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's level scene and steps its frames as the example does.</summary>
static class Play {
	public static GameGUI Level(int chapter, int level, int width = 1024, int height = 768) {
		// Screen, time step, level, view and input are static and outlive a test, so each is reset
		// before the scene loads.
		Screen.width = width;
		Screen.height = height;
		Time.deltaTime = 0.02f;
		GameGUI.globalChapter = chapter;
		GameGUI.globalLevel = level;
		SnapView.isSnapView = false;
		Application.requestedLevel = null;
		Input.leftButtonHeld = false;
		Input.touches.Clear();
		Scene.Load();
		// One frame lets each active behaviour run Start and its first Update before the test
		// looks.
		Player.Frame();
		return GameGUI.gameGui;
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Player.Frame();
	}

	public static void Key(KeyCode key) {
		Input.keysDown.Add(key);
		Input.keysUp.Add(key);
		// Both key sets are cleared when the frame ends, so the key counts as pressed and released
		// in that one frame.
		Player.Frame();
	}

	public static void Mouse(float x, float y) {
		Input.leftButtonHeld = true;
		Input.mousePosition = new Vector3(x, y, 0);
		Player.Frame();
	}

	public static void Release() {
		Input.leftButtonHeld = false;
		Player.Frame();
	}

	/// <summary>Loads a scene of one GUITexture with SetupScale, authored as given.</summary>
	public static Vector3 Scaled(int width, int height, SetupScale.AspectRatioExtended authored, SetupScale.ScaleModeExtended mode) {
		Screen.width = width;
		Screen.height = height;
		Transform scaled = null;
		Player.LoadScene(() => {
			GameObject background = new GameObject("Background");
			background.AddComponent<GUITexture>();
			background.transform.localScale = new Vector3(1, 0.5f, 1);
			SetupScale setup = background.AddComponent<SetupScale>();
			setup.aspectRatioTypeInEditorMode = authored;
			setup.scalingMode = mode;
			scaled = background.transform;
		});
		// No frame runs, so the scale read here is what SetupScale left after the Awake that
		// LoadScene sends once the scene is built.
		return scaled.localScale;
	}

	public static void At(float x, float y, float z, Vector3 position) {
		Assert.Equal(x, position.x, 4);
		Assert.Equal(y, position.y, 4);
		Assert.Equal(z, position.z, 4);
	}
}
