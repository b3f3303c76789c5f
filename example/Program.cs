using System;
using UnityEngine;

/// <summary>
/// Stands in for the Unity player: loads the level scene, runs one frame of 0.02 s for each line of
/// standard input and prints what the scripts show. Usage: Example [chapter level], zero-based.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Screen.width = 1024;
		Screen.height = 768;
		Time.deltaTime = 0.02f;
		if (args.Length == 2) {
			GameGUI.globalChapter = int.Parse(args[0]);
			GameGUI.globalLevel = int.Parse(args[1]);
		}
		Scene.Load();
		string line;
		while (Answer() && (line = Console.ReadLine()) != null) {
			// "Escape", "Pause" or "Menu" is a key pressed and released; "mouse X Y" holds the left
			// button there; an empty line is a frame with no input.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Input.leftButtonHeld = words.Length == 3 && words[0] == "mouse";
			if (Input.leftButtonHeld) {
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
			} else if (words.Length == 1) {
				KeyCode key = Enum.Parse<KeyCode>(words[0]);
				Input.keysDown.Add(key);
				Input.keysUp.Add(key);
			}
			Player.Frame();
			GameGUI gui = GameGUI.gameGui;
			Console.WriteLine("counter=" + gui.spriteText.text + " score=" + gui.spriteTextScore.text
				+ " escPaused=" + GameGUI.escPaused + " angle=" + gui.joystickSingle.outputAngleRad
				+ " force=" + gui.joystickSingle.outputForce);
		}
	}

	/// <summary>
	/// Loads the scene that the scripts asked for: "startGame" is this level scene again, and
	/// "MainMenu" is not part of this project, so the program ends there.
	/// </summary>
	static bool Answer() {
		string level = Application.requestedLevel;
		Application.requestedLevel = null;
		if (level == "startGame") {
			Scene.Load();
		} else if (level == "MainMenu") {
			Console.WriteLine("The scene \"MainMenu\" was asked for; it is not part of this project.");
			return false;
		}
		return true;
	}
}
