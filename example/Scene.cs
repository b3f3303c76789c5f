/*
 * Builds the level scene when Player.LoadScene calls Build: 180 tiles named
 * cube_<suit>_<row>_<copy>, the effect objects the scripts find by name, a joystick with two
 * GUITexture children, a camera pivot holding the main camera, the GameGUI with its wired fields,
 * and a SoundEffect prefab. Build runs before LoadScene switches the player on, so AddComponent
 * here runs no Awake, and each behaviour in the scene gets its Awake afterwards.
 */
using UnityEngine;

/// <summary>
/// The level scene as the Unity editor would have saved it: the objects that the scripts look up
/// by name, and the fields that the Inspector wires. The example and the tests load it from here.
/// </summary>
public static class Scene {
	static readonly string[] suits = { "bamboo", "circle", "dragons", "character" };
	/// <summary>
	/// Rows per suit, paired by index with suits: 9 + 9 + 3 + 9 = 30 rows of six copies each, 180
	/// tiles.
	/// </summary>
	static readonly int[] suitRows = { 9, 9, 3, 9 };
	static readonly string[] effects = { "selectedEffect", "selectedEffect2",
		"characterHideEffect1", "characterHideEffect2", "circleHideEffect1", "circleHideEffect2",
		"dragonHideEffect1", "dragonHideEffect2", "bambooHideEffect1", "bambooHideEffect2",
		"bambooHideEffect1s", "bambooHideEffect2s", "ScoreSphere", "surprise5Effect",
		"christmasEffect", "enchantedEffect", "dragonRingEffect", "fountainEffect" };

	public static void Load() {
		Player.LoadScene(Build);
	}

	static void Build() {
		for (int suit = 0; suit < suits.Length; suit++) {
			for (int row = 1; row <= suitRows[suit]; row++) {
				for (int copy = 1; copy <= 6; copy++) {
					// Suit 0, row 1, copy 2 gives cube_bamboo_1_2.
					new GameObject("cube_" + suits[suit] + "_" + row + "_" + copy).AddComponent<Renderer>();
				}
			}
		}
		foreach (string effect in effects) {
			new GameObject(effect);
		}

		GameObject menu = new GameObject("GuiMenu");
		JoystickCircle joystick = menu.AddComponent<JoystickCircle>();
		GameObject thumbArea = Child(menu, "ThumbArea");
		thumbArea.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		Child(menu, "ThumbFinger");

		GameObject pivot = new GameObject("CameraPivot");
		pivot.AddComponent<CharacterController>();
		joystick.cameraControl = pivot.AddComponent<CameraRelativeControlExt>();
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		// SetParent only lists the camera as a child; Camera.main finds it because it is active in
		// the scene list.
		camera.transform.SetParent(pivot.transform);

		GameGUI gui = new GameObject("GameGUI").AddComponent<GameGUI>();
		gui.joystickSingle = joystick;
		gui.centroCamera = pivot;
		gui.spriteText = new GameObject("CounterText").AddComponent<SpriteText>();
		gui.spriteTextScore = new GameObject("ScoreText").AddComponent<SpriteText>();
		gui.skinIPhone3 = new GUISkin { name = "iPhone3" };
		gui.skinIPhone4 = new GUISkin { name = "iPhone4" };

		GameObject sound = new GameObject("SoundEffect");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundEffect>();
		// Register takes the object out of the scene, so Find cannot see it and LoadScene's Awake
		// pass skips it until something instantiates it.
		Resources.Register("SoundEffect", sound);
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.AddComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		child.transform.SetParent(parent.transform);
		return child;
	}
}
