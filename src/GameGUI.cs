/*
 * Runs one level of a 3D tile puzzle scene. Awake checks that a level was chosen, turns on that
 * level's scene effects and skybox, collects the 180 template tiles by name, builds the level by
 * cloning templates as a text resource directs, and shuffles where the clones sit. Start then
 * resets the shared static state and starts a repeating countdown, and each updateScore call turns
 * what remains of it into points. Update hides timed effects, keeps the pause state and the
 * on-screen controls in step, keeps the labels placed for the screen size, and maps the Escape,
 * Pause and Menu keys to pausing or leaving. Most state is static, so other scripts read and
 * change it through the class or through the gameGui instance.
 */
using UnityEngine;

/// <summary>
/// Awake stores the instance that last woke in the static gameGui.
/// </summary>
public class GameGUI : MonoBehaviour {
	/// <summary>
	/// Puzzle files send camera field of view and pivot rotation to this object and then reset its
	/// view; resetDoubleClickTimer is forwarded to it.
	/// </summary>
	public JoystickCircle joystickSingle;

	/// <summary>
	/// Awake sets this to the scene object named "GuiMenu". Update keeps that object active exactly
	/// while gamePaused is false.
	/// </summary>
	public GameObject joystick;
	/// <summary>
	/// Must carry a CharacterController, because Awake casts the component and sets its radius
	/// without a null check.
	/// </summary>
	public GameObject centroCamera;

	public static GameGUI gameGui;

	/// <summary>
	/// Offsets added to each coordinate of every parsed vector before the 0.179 scale. Puzzle files
	/// set them with adjustx/y/z and adjustgx/gy/gz lines, and the two sets add together. A value
	/// only affects lines parsed after it. Example: adjustx=2 and adjustgx=1 add 3 to x before
	/// scaling.
	/// </summary>
	private float adjustGX = 0f;			
	private float adjustGY = 0f;			
	private float adjustGZ = 0f;			
	private float adjustX = 0f;			
	private float adjustY = 0f;			
	private float adjustZ = 0f;			

	/// <summary>
	/// Euler angles in degrees (x, y, z) behind the rotation codes of getQuaternionEuler. Six face
	/// codes come first. Then the x family pitches in 15-degree steps at yaw 180, and the y family
	/// does the same at yaw 90.
	/// </summary>
	private Vector3 rotLeftV 		= new Vector3(0,270,0);
	private Vector3 rotRightV 		= new Vector3(0,90,0);
	private Vector3 rotUpV 		= new Vector3(270,0,0);
	private Vector3 rotFrontV 		= new Vector3(0,180,0);
	private Vector3 rotBackV 		= new Vector3(0,0,0);
	private Vector3 rotDownV 		= new Vector3(90,270,0);
	private Vector3 rotAngulom15xV 	= new Vector3(-15,180,0);
	private Vector3 rotAngulom30xV 	= new Vector3(-30,180,0);
	private Vector3 rotAngulom45xV 	= new Vector3(-45,180,0);
	private Vector3 rotAngulom60xV 	= new Vector3(-60,180,0);
	private Vector3 rotAngulom75xV 	= new Vector3(-75,180,0);
	private Vector3 rotAngulom90xV 	= new Vector3(-90,180,0);
	private Vector3 rotAngulom105xV 	= new Vector3(-105,180,0);
	private Vector3 rotAngulom120xV 	= new Vector3(-120,180,0);
	private Vector3 rotAngulom135xV 	= new Vector3(-135,180,0);
	private Vector3 rotAngulom150xV 	= new Vector3(-150,180,0);
	private Vector3 rotAngulom165xV 	= new Vector3(-165,180,0);
	private Vector3 rotAngulom180xV 	= new Vector3(-180,180,0);
	private Vector3 rotAngulo165xV 	= new Vector3(165,180,0);
	private Vector3 rotAngulo150xV 	= new Vector3(150,180,0);
	private Vector3 rotAngulo135xV 	= new Vector3(135,180,0);
	private Vector3 rotAngulo120xV 	= new Vector3(120,180,0);
	private Vector3 rotAngulo105xV 	= new Vector3(105,180,0);
	private Vector3 rotAngulo90xV 	= new Vector3(90,180,0);
	private Vector3 rotAngulo75xV 	= new Vector3(75,180,0);
	private Vector3 rotAngulo60xV 	= new Vector3(60,180,0);
	private Vector3 rotAngulo45xV 	= new Vector3(45,180,0);
	private Vector3 rotAngulo30xV 	= new Vector3(30,180,0);
	private Vector3 rotAngulo15xV 	= new Vector3(15,180,0);
	private Vector3 rotAngulo0xV 		= new Vector3(0,180,0);
	private Vector3 rotAngulom15yV 	= new Vector3(-15,90,0);
	private Vector3 rotAngulom30yV 	= new Vector3(-30,90,0);
	private Vector3 rotAngulom45yV 	= new Vector3(-45,90,0);
	private Vector3 rotAngulom60yV 	= new Vector3(-60,90,0);
	private Vector3 rotAngulom75yV 	= new Vector3(-75,90,0);
	private Vector3 rotAngulom90yV 	= new Vector3(-90,90,0);
	private Vector3 rotAngulom105yV 	= new Vector3(-105,90,0);
	private Vector3 rotAngulom120yV 	= new Vector3(-120,90,0);
	private Vector3 rotAngulom135yV 	= new Vector3(-135,90,0);
	private Vector3 rotAngulom150yV 	= new Vector3(-150,90,0);
	private Vector3 rotAngulom165yV 	= new Vector3(-165,90,0);
	private Vector3 rotAngulom180yV 	= new Vector3(-180,90,0);
	private Vector3 rotAngulo165yV 	= new Vector3(165,90,0);
	private Vector3 rotAngulo150yV 	= new Vector3(150,90,0);
	private Vector3 rotAngulo135yV 	= new Vector3(135,90,0);
	private Vector3 rotAngulo120yV 	= new Vector3(120,90,0);
	private Vector3 rotAngulo105yV 	= new Vector3(105,90,0);
	private Vector3 rotAngulo90yV 	= new Vector3(90,90,0);
	private Vector3 rotAngulo75yV 	= new Vector3(75,90,0);
	private Vector3 rotAngulo60yV 	= new Vector3(60,90,0);
	private Vector3 rotAngulo45yV 	= new Vector3(45,90,0);
	private Vector3 rotAngulo30yV 	= new Vector3(30,90,0);
	private Vector3 rotAngulo15yV 	= new Vector3(15,90,0);
	private Vector3 rotAngulo0yV 		= new Vector3(0,90,0);

	/// <summary>
	/// Cleared to 0 when Escape leaves a finished game for the main menu.
	/// </summary>
	public static int currentChoose = 0;
	/// <summary>
	/// Zero-based chapter and level chosen before this scene loads. They select the puzzle
	/// resource, the skybox and any special effect. A value of -1 means nothing was chosen, and
	/// Awake then redirects to the start scene.
	/// </summary>
	public static int globalChapter = -1;
	public static int globalLevel = -1;

	/// <summary>
	/// Template tiles that Awake finds by name. Only the first totaltiles (180) slots are filled:
	/// bamboo 0-53, circle 54-107, dragons 108-125, character 126-179. These indices are the ids
	/// that tile lines in puzzle files refer to.
	/// </summary>
	public static GameObject[] arrayTiles = new GameObject[500];
	public static int totaltiles = 180;
	/// <summary>
	/// Clones that make up the current puzzle, in file order, with puzzletiles counting the filled
	/// slots. The 500-slot capacity limits how many tile lines one puzzle file can hold.
	/// </summary>
	public static GameObject[] arrayTilesInPuzzle = new GameObject[500];
	/// <summary>
	/// totaltiles is declared first, so this starts at 180. createPuzzleFromFile resets it to 0
	/// before counting the clones it makes.
	/// </summary>
	public static int puzzletiles = totaltiles;
	public static GameObject selectedtile = null;
	public static GameObject selectedeffect;
	public static GameObject selectedeffect2;

	public static GameObject circlehideeffect1;
	public static GameObject circlehideeffect2;
	public static GameObject dragonhideeffect1;
	public static GameObject dragonhideeffect2;
	public static GameObject bamboohideeffect1;
	public static GameObject bamboohideeffect2;
	public static GameObject characterhideeffect1;
	public static GameObject characterhideeffect2;

	public static GameObject surprise5effect;
	public static GameObject christmaseffect;
	public static GameObject enchantedeffect;
	public static GameObject dragonringeffect;
	public static GameObject fountaineffect;

	/// <summary>
	/// Shared game flags that survive scene loads, which is why Start resets each of them.
	/// </summary>
	public static bool playedTimeOutSound = false;
	public static bool timedOut = false;	
	public static bool gamePlaying = false;
	public static bool gameFinished = false;
	public static bool gamePaused = false;
	public static bool escPaused = false;
	public static bool showWin = false;
	public static bool showLose = false;
	public static int lastInterstitialTime;

	public static int totalPoints = 0;
	/// <summary>
	/// Value the countdown restarts from after every scored match. Awake sets it to 3000, or 3250
	/// on small screens.
	/// </summary>
	public static int startingPoints = 3000;

	/// <summary>
	/// Remaining countdown. Counter decrements it and updateScore banks it into totalPoints.
	/// </summary>
	public static int counter = 3000;
	public static int starsWon = 0;
	public static float showAdsTime = -1;

	/// <summary>
	/// Each effect pair stays visible while its showing flag is set. Update advances the matching
	/// DelayTime by frame time and hides the pair once it exceeds the Delay, in seconds.
	/// </summary>
	public static bool showingCircleEffect = false;
	public static float hideCircleDelay = 1;
	public static float hideCircleDelayTime = 0;
	public static bool showingDragonEffect = false;
	public static float hideDragonDelay = 1;
	public static float hideDragonDelayTime = 0;
	public static bool showingBambooEffect = false;
	public static float hideBambooDelay = 0.8f;
	public static float hideBambooDelayTime = 0;
	public static bool showingCharacterEffect = false;
	public static float hideCharacterDelay = 1;
	public static float hideCharacterDelayTime = 0;

	public static GameObject scoreSphere;

	/// <summary>
	/// Point thresholds for one, two and three stars, computed from the tile count and level in
	/// createPuzzleFromFile.
	/// </summary>
	public static int star1Points = 0;
	public static int star2Points = 0;
	public static int star3Points = 0;

	/// <summary>
	/// Field of view for the current puzzle. createPuzzleFromFile sets it from a cameraFOV line, or
	/// to the field's 73 when a fresh instance's file has none.
	/// </summary>
	public static float originalFOV = 73.0f;

	public GUISkin skinIPhone3;
	public GUISkin skinIPhone4;
	/// <summary>
	/// True when the screen is wider than 500 pixels. OnGUI uses it to choose between the two
	/// skins.
	/// </summary>
	private bool isIPhone4;

	public SpriteText spriteText;
	public SpriteText spriteTextScore;
	
	public void Awake() {
		isIPhone4 = Screen.width > 500;
		gameGui = this;
		joystick = GameObject.Find("GuiMenu");

		// The scene was opened without a chosen level, so fall back to the first level and load
		// the start scene. The rest of Awake is skipped, which leaves effects, tiles and the
		// puzzle unset.
		if (globalChapter == -1) {
			globalChapter = 0;
			globalLevel = 0;
			Application.LoadLevelAsync("startGame");
			return;
		}

		CharacterController cameraController = (CharacterController) centroCamera.GetComponent(typeof(CharacterController));
		cameraController.radius = 0.005f;

		// Each effect is looked up while still active, because GameObject.Find only returns active
		// objects. It is then switched off, and the static field is the only way to reach it
		// again.
		selectedeffect = GameObject.Find("selectedEffect");
		selectedeffect.SetActive(false);
		selectedeffect2 = GameObject.Find("selectedEffect2");
		selectedeffect2.SetActive(false);

		characterhideeffect1 = GameObject.Find("characterHideEffect1");
		characterhideeffect1.SetActive(false);
		characterhideeffect2 = GameObject.Find("characterHideEffect2");
		characterhideeffect2.SetActive(false);

		circlehideeffect1 = GameObject.Find("circleHideEffect1");
		circlehideeffect1.SetActive(false);
		circlehideeffect2 = GameObject.Find("circleHideEffect2");
		circlehideeffect2.SetActive(false);

		dragonhideeffect1 = GameObject.Find("dragonHideEffect1");
		dragonhideeffect1.SetActive(false);
		dragonhideeffect2 = GameObject.Find("dragonHideEffect2");
		dragonhideeffect2.SetActive(false);

		bamboohideeffect1 = GameObject.Find("bambooHideEffect1");
		bamboohideeffect1.SetActive(false);
		bamboohideeffect2 = GameObject.Find("bambooHideEffect2");
		bamboohideeffect2.SetActive(false);
 
		// The "s" objects replace the pair stored just above in the bamboo fields. The first pair
		// is only switched off, and Update later hides the pair assigned here.
		bamboohideeffect1 = GameObject.Find("bambooHideEffect1s");
		bamboohideeffect1.SetActive(false);
		bamboohideeffect2 = GameObject.Find("bambooHideEffect2s");
		bamboohideeffect2.SetActive(false);
 
		scoreSphere = GameObject.Find("ScoreSphere");
		scoreSphere.SetActive(false);

		surprise5effect = GameObject.Find("surprise5Effect");
		surprise5effect.SetActive(false);
		if ( (globalChapter == 0 && globalLevel == 18) || (globalChapter == 3 && globalLevel == 3)) { // 0, 18 dragon  + 3, 3
			surprise5effect.SetActive(true);
		}

		christmaseffect = GameObject.Find("christmasEffect");
		christmaseffect.SetActive(false);
		if ( (globalChapter == 1 && globalLevel == 19) || (globalChapter == 3 && globalLevel == 12)) { // 1, 19 Christmas  + 3, 12
			christmaseffect.SetActive(true);
		}

		enchantedeffect = GameObject.Find("enchantedEffect");
		enchantedeffect.SetActive(false);
		if ( (globalChapter == 2 && globalLevel == 11) || (globalChapter == 3 && globalLevel == 6) || (globalChapter == 3 && globalLevel == 13)) { // 2, 11 enchanted + 3, 6 + 3, 13
			enchantedeffect.SetActive(true);
		}

		dragonringeffect = GameObject.Find("dragonRingEffect");
		dragonringeffect.SetActive(false);
		if (globalChapter == 3 && globalLevel == 5) { // 3, 5
			dragonringeffect.SetActive(true);
		}

		fountaineffect = GameObject.Find("fountainEffect");
		fountaineffect.SetActive(false);
		if (globalChapter == 3 && globalLevel == 20) { // 3, 20
			fountaineffect.SetActive(true);
		}

		// Reset on every load because the field is static. Without this reset, each small-screen
		// load would add another 250.
		startingPoints = 3000;

		// Example: a 480x320 screen gives 3250 starting points and half-size labels, while a
		// 960x640 screen keeps 3000 and full size.
		if (Screen.height < 350 && Screen.width < 500) {
			startingPoints += 250;

			spriteText.customScale = 0.5f;
			spriteTextScore.customScale = 0.5f;
		}
	
		// The chapter index picks the skybox material. Any other chapter value leaves the current
		// skybox in place.
		switch (globalChapter) {
		case 0:
		{
			RenderSettings.skybox = Resources.Load("6/materials/6") as Material;
			break;
		}
		case 1:
		{
			RenderSettings.skybox = Resources.Load("4/4") as Material;
			break;
		}
		case 2:
		{
			RenderSettings.skybox = Resources.Load("1/1") as Material;
			break;
		}
		case 3:
		{
			RenderSettings.skybox = Resources.Load("5/5") as Material;
			break;
		}
		}

		// Order matters. Templates must be collected and given TilesScript (and the Christmas
		// material) before createPuzzleFromFile clones them, because clones copy the template's
		// components. Shuffling needs the clones to exist.
		addTilesToArrayAndScriptToTiles();
		createPuzzleFromFile();
		randomlyRearrangeAllPuzzleTiles();
	}

	public void Start () {
		// These statics may still hold the previous game's state, so each is reset before play
		// starts.
		playedTimeOutSound = false;
		timedOut = false;	
		gamePlaying = true;
		gameFinished = false;
		gamePaused = false;
		escPaused = false;
		showWin = false;
		showLose = false;
		totalPoints = 0;
		counter = startingPoints;
		starsWon = 0;
		selectedtile = null;

		// Counter is scheduled every 0.01 s. At that rate, 3000 counts last about 30 seconds of
		// unpaused play.
		InvokeRepeating("Counter", 0.01f, 0.01f);
	}

	public void updateScore() {
		// Banks the time left. Example: a match with counter at 2400 adds 2400 to totalPoints,
		// then the counter restarts from 3000. After a time-out the counter is 0, so the match
		// adds nothing.
		totalPoints += counter;
		counter = startingPoints;
		timedOut = false;	
		playedTimeOutSound = false;
		spriteTextScore.text = totalPoints.ToString();
	}
	
	public void resetDoubleClickTimer() {
		joystickSingle.resetDoubleClickTimer();
	}

	public void Counter() {
		// Snap view freezes the countdown without changing timedOut.
		if (SnapView.isSnapView == true) return;

		if (!gameFinished) {
			if (!gamePaused) {
				if (counter > 0) {
					counter--;
					spriteText.text = counter.ToString();
				} else {
					// timedOut is set once, when the counter reaches zero, and playedTimeOutSound
					// is cleared at the same moment so the time-out reads as not yet sounded.
					// updateScore clears both flags and restarts the count.
					if (!timedOut) {
						timedOut = true;
						playedTimeOutSound = false;
					}
				}
			}
		} else {
			// A finished game blanks the counter label on every tick.
			spriteText.text = "";
		}
	}

	public void Update() {
		// DelayTime is never zeroed here. Code that starts an effect must zero it first, or the
		// time left over from the last run already exceeds the delay and the effect hides on the
		// next frame.
		if (showingCharacterEffect) {
			hideCharacterDelayTime += Time.deltaTime;
			if (hideCharacterDelayTime > hideCharacterDelay) {
				showingCharacterEffect = false;
				characterhideeffect1.SetActive(false);
				characterhideeffect2.SetActive(false);
			}
		}
		if (showingCircleEffect) {
			hideCircleDelayTime += Time.deltaTime;
			if (hideCircleDelayTime > hideCircleDelay) {
				showingCircleEffect = false;
				circlehideeffect1.SetActive(false);
				circlehideeffect2.SetActive(false);
			}
		}
		if (showingDragonEffect) {
			hideDragonDelayTime += Time.deltaTime;
			if (hideDragonDelayTime > hideDragonDelay) {
				showingDragonEffect = false;
				dragonhideeffect1.SetActive(false);
				dragonhideeffect2.SetActive(false);
			}
		}
		if (showingBambooEffect) {
			hideBambooDelayTime += Time.deltaTime;
			if (hideBambooDelayTime > hideBambooDelay) {
				showingBambooEffect = false;
				bamboohideeffect1.SetActive(false);
				bamboohideeffect2.SetActive(false);
			}
		}

		// SetActive is only called when the controls' state differs from the pause state, not on
		// every frame.
		if (gamePaused && joystick.active == true) {
			joystick.SetActive(false);
		} else if (!gamePaused && joystick.active == false) {
			joystick.SetActive(true);
		}

		// Labels move only when the screen width no longer matches the stored x, for example after
		// a resize or rotation. The counter sits 20 px from the right edge and the score sits at
		// the centre. Both y values use the score label's scale: 320 - 80*0.5 = 280 on a 480x320
		// screen.
		if ((Screen.width - 20) != spriteText.position.x) {
			spriteText.position.x = Screen.width - 20;
			spriteText.position.y = Screen.height - 80*spriteTextScore.customScale;
			spriteText.text = counter.ToString();
		}
		if ((Screen.width / 2) != spriteTextScore.position.x) {
			spriteTextScore.position.x = (Screen.width / 2);
			spriteTextScore.position.y = Screen.height - 80*spriteTextScore.customScale;
			spriteTextScore.text = totalPoints.ToString();
		}

		if (gamePlaying) {
			// A pause key sets escPaused only when neither pause flag is set. While gamePaused is
			// set, the same keys clear escPaused. With only escPaused set, the keys do nothing.
			if (!gamePaused && !escPaused) {
				if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Pause) || Input.GetKeyUp(KeyCode.Menu)) {
					escPaused = true;
				}
			} else if (gamePaused) {
				if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Pause) || Input.GetKeyUp(KeyCode.Menu)) {
					escPaused = false;
				}
			}
		}

		// Only a finished game returns to the main menu on Escape.
		if (gameFinished && Input.GetKeyDown(KeyCode.Escape)) {
			currentChoose = 0;
			Application.LoadLevel("MainMenu");
		}
	}
	
	/// <summary>
	/// Unity calls this both when the app is suspended and when it resumes. The argument is
	/// ignored, so either call sets escPaused while a game runs and gamePaused is off.
	/// </summary>
	public void OnApplicationPause(bool paused) {
		if (gamePlaying && !gamePaused) {
			escPaused = true;
		}
	}

	public void addTilesToArrayAndScriptToTiles() {
		// GameObject.Find returns null for a missing or inactive object, so every template must
		// exist and be active here. A null makes the AddComponent loop below throw.
		arrayTiles[0] = GameObject.Find("cube_bamboo_1_1");
		arrayTiles[1] = GameObject.Find("cube_bamboo_1_2");
		arrayTiles[2] = GameObject.Find("cube_bamboo_1_3");
		arrayTiles[3] = GameObject.Find("cube_bamboo_1_4");
		arrayTiles[4] = GameObject.Find("cube_bamboo_1_5");
		arrayTiles[5] = GameObject.Find("cube_bamboo_1_6");
		arrayTiles[6] = GameObject.Find("cube_bamboo_2_1");
		arrayTiles[7] = GameObject.Find("cube_bamboo_2_2");
		arrayTiles[8] = GameObject.Find("cube_bamboo_2_3");
		arrayTiles[9] = GameObject.Find("cube_bamboo_2_4");
		arrayTiles[10] = GameObject.Find("cube_bamboo_2_5");
		arrayTiles[11] = GameObject.Find("cube_bamboo_2_6");
		arrayTiles[12] = GameObject.Find("cube_bamboo_3_1");
		arrayTiles[13] = GameObject.Find("cube_bamboo_3_2");
		arrayTiles[14] = GameObject.Find("cube_bamboo_3_3");
		arrayTiles[15] = GameObject.Find("cube_bamboo_3_4");
		arrayTiles[16] = GameObject.Find("cube_bamboo_3_5");
		arrayTiles[17] = GameObject.Find("cube_bamboo_3_6");
		arrayTiles[18] = GameObject.Find("cube_bamboo_4_1");
		arrayTiles[19] = GameObject.Find("cube_bamboo_4_2");
		arrayTiles[20] = GameObject.Find("cube_bamboo_4_3");
		arrayTiles[21] = GameObject.Find("cube_bamboo_4_4");
		arrayTiles[22] = GameObject.Find("cube_bamboo_4_5");
		arrayTiles[23] = GameObject.Find("cube_bamboo_4_6");
		arrayTiles[24] = GameObject.Find("cube_bamboo_5_1");
		arrayTiles[25] = GameObject.Find("cube_bamboo_5_2");
		arrayTiles[26] = GameObject.Find("cube_bamboo_5_3");
		arrayTiles[27] = GameObject.Find("cube_bamboo_5_4");
		arrayTiles[28] = GameObject.Find("cube_bamboo_5_5");
		arrayTiles[29] = GameObject.Find("cube_bamboo_5_6");
		arrayTiles[30] = GameObject.Find("cube_bamboo_6_1");
		arrayTiles[31] = GameObject.Find("cube_bamboo_6_2");
		arrayTiles[32] = GameObject.Find("cube_bamboo_6_3");
		arrayTiles[33] = GameObject.Find("cube_bamboo_6_4");
		arrayTiles[34] = GameObject.Find("cube_bamboo_6_5");
		arrayTiles[35] = GameObject.Find("cube_bamboo_6_6");
		arrayTiles[36] = GameObject.Find("cube_bamboo_7_1");
		arrayTiles[37] = GameObject.Find("cube_bamboo_7_2");
		arrayTiles[38] = GameObject.Find("cube_bamboo_7_3");
		arrayTiles[39] = GameObject.Find("cube_bamboo_7_4");
		arrayTiles[40] = GameObject.Find("cube_bamboo_7_5");
		arrayTiles[41] = GameObject.Find("cube_bamboo_7_6");
		arrayTiles[42] = GameObject.Find("cube_bamboo_8_1");
		arrayTiles[43] = GameObject.Find("cube_bamboo_8_2");
		arrayTiles[44] = GameObject.Find("cube_bamboo_8_3");
		arrayTiles[45] = GameObject.Find("cube_bamboo_8_4");
		arrayTiles[46] = GameObject.Find("cube_bamboo_8_5");
		arrayTiles[47] = GameObject.Find("cube_bamboo_8_6");
		arrayTiles[48] = GameObject.Find("cube_bamboo_9_1");
		arrayTiles[49] = GameObject.Find("cube_bamboo_9_2");
		arrayTiles[50] = GameObject.Find("cube_bamboo_9_3");
		arrayTiles[51] = GameObject.Find("cube_bamboo_9_4");
		arrayTiles[52] = GameObject.Find("cube_bamboo_9_5");
		arrayTiles[53] = GameObject.Find("cube_bamboo_9_6");
		arrayTiles[54] = GameObject.Find("cube_circle_1_1");
		arrayTiles[55] = GameObject.Find("cube_circle_1_2");
		arrayTiles[56] = GameObject.Find("cube_circle_1_3");
		arrayTiles[57] = GameObject.Find("cube_circle_1_4");
		arrayTiles[58] = GameObject.Find("cube_circle_1_5");
		arrayTiles[59] = GameObject.Find("cube_circle_1_6");
		arrayTiles[60] = GameObject.Find("cube_circle_2_1");
		arrayTiles[61] = GameObject.Find("cube_circle_2_2");
		arrayTiles[62] = GameObject.Find("cube_circle_2_3");
		arrayTiles[63] = GameObject.Find("cube_circle_2_4");
		arrayTiles[64] = GameObject.Find("cube_circle_2_5");
		arrayTiles[65] = GameObject.Find("cube_circle_2_6");
		arrayTiles[66] = GameObject.Find("cube_circle_3_1");
		arrayTiles[67] = GameObject.Find("cube_circle_3_2");
		arrayTiles[68] = GameObject.Find("cube_circle_3_3");
		arrayTiles[69] = GameObject.Find("cube_circle_3_4");
		arrayTiles[70] = GameObject.Find("cube_circle_3_5");
		arrayTiles[71] = GameObject.Find("cube_circle_3_6");
		arrayTiles[72] = GameObject.Find("cube_circle_4_1");
		arrayTiles[73] = GameObject.Find("cube_circle_4_2");
		arrayTiles[74] = GameObject.Find("cube_circle_4_3");
		arrayTiles[75] = GameObject.Find("cube_circle_4_4");
		arrayTiles[76] = GameObject.Find("cube_circle_4_5");
		arrayTiles[77] = GameObject.Find("cube_circle_4_6");
		arrayTiles[78] = GameObject.Find("cube_circle_5_1");
		arrayTiles[79] = GameObject.Find("cube_circle_5_2");
		arrayTiles[80] = GameObject.Find("cube_circle_5_3");
		arrayTiles[81] = GameObject.Find("cube_circle_5_4");
		arrayTiles[82] = GameObject.Find("cube_circle_5_5");
		arrayTiles[83] = GameObject.Find("cube_circle_5_6");
		arrayTiles[84] = GameObject.Find("cube_circle_6_1");
		arrayTiles[85] = GameObject.Find("cube_circle_6_2");
		arrayTiles[86] = GameObject.Find("cube_circle_6_3");
		arrayTiles[87] = GameObject.Find("cube_circle_6_4");
		arrayTiles[88] = GameObject.Find("cube_circle_6_5");
		arrayTiles[89] = GameObject.Find("cube_circle_6_6");
		arrayTiles[90] = GameObject.Find("cube_circle_7_1");
		arrayTiles[91] = GameObject.Find("cube_circle_7_2");
		arrayTiles[92] = GameObject.Find("cube_circle_7_3");
		arrayTiles[93] = GameObject.Find("cube_circle_7_4");
		arrayTiles[94] = GameObject.Find("cube_circle_7_5");
		arrayTiles[95] = GameObject.Find("cube_circle_7_6");
		arrayTiles[96] = GameObject.Find("cube_circle_8_1");
		arrayTiles[97] = GameObject.Find("cube_circle_8_2");
		arrayTiles[98] = GameObject.Find("cube_circle_8_3");
		arrayTiles[99] = GameObject.Find("cube_circle_8_4");
		arrayTiles[100] = GameObject.Find("cube_circle_8_5");
		arrayTiles[101] = GameObject.Find("cube_circle_8_6");
		arrayTiles[102] = GameObject.Find("cube_circle_9_1");
		arrayTiles[103] = GameObject.Find("cube_circle_9_2");
		arrayTiles[104] = GameObject.Find("cube_circle_9_3");
		arrayTiles[105] = GameObject.Find("cube_circle_9_4");
		arrayTiles[106] = GameObject.Find("cube_circle_9_5");
		arrayTiles[107] = GameObject.Find("cube_circle_9_6");
		arrayTiles[108] = GameObject.Find("cube_dragons_1_1");
		arrayTiles[109] = GameObject.Find("cube_dragons_1_2");
		arrayTiles[110] = GameObject.Find("cube_dragons_1_3");
		arrayTiles[111] = GameObject.Find("cube_dragons_1_4");
		arrayTiles[112] = GameObject.Find("cube_dragons_1_5");
		arrayTiles[113] = GameObject.Find("cube_dragons_1_6");
		arrayTiles[114] = GameObject.Find("cube_dragons_2_1");
		arrayTiles[115] = GameObject.Find("cube_dragons_2_2");
		arrayTiles[116] = GameObject.Find("cube_dragons_2_3");
		arrayTiles[117] = GameObject.Find("cube_dragons_2_4");
		arrayTiles[118] = GameObject.Find("cube_dragons_2_5");
		arrayTiles[119] = GameObject.Find("cube_dragons_2_6");
		arrayTiles[120] = GameObject.Find("cube_dragons_3_1");
		arrayTiles[121] = GameObject.Find("cube_dragons_3_2");
		arrayTiles[122] = GameObject.Find("cube_dragons_3_3");
		arrayTiles[123] = GameObject.Find("cube_dragons_3_4");
		arrayTiles[124] = GameObject.Find("cube_dragons_3_5");
		arrayTiles[125] = GameObject.Find("cube_dragons_3_6");
		arrayTiles[126] = GameObject.Find("cube_character_1_1");
		arrayTiles[127] = GameObject.Find("cube_character_1_2");
		arrayTiles[128] = GameObject.Find("cube_character_1_3");
		arrayTiles[129] = GameObject.Find("cube_character_1_4");
		arrayTiles[130] = GameObject.Find("cube_character_1_5");
		arrayTiles[131] = GameObject.Find("cube_character_1_6");
		arrayTiles[132] = GameObject.Find("cube_character_2_1");
		arrayTiles[133] = GameObject.Find("cube_character_2_2");
		arrayTiles[134] = GameObject.Find("cube_character_2_3");
		arrayTiles[135] = GameObject.Find("cube_character_2_4");
		arrayTiles[136] = GameObject.Find("cube_character_2_5");
		arrayTiles[137] = GameObject.Find("cube_character_2_6");
		arrayTiles[138] = GameObject.Find("cube_character_3_1");
		arrayTiles[139] = GameObject.Find("cube_character_3_2");
		arrayTiles[140] = GameObject.Find("cube_character_3_3");
		arrayTiles[141] = GameObject.Find("cube_character_3_4");
		arrayTiles[142] = GameObject.Find("cube_character_3_5");
		arrayTiles[143] = GameObject.Find("cube_character_3_6");
		arrayTiles[144] = GameObject.Find("cube_character_4_1");
		arrayTiles[145] = GameObject.Find("cube_character_4_2");
		arrayTiles[146] = GameObject.Find("cube_character_4_3");
		arrayTiles[147] = GameObject.Find("cube_character_4_4");
		arrayTiles[148] = GameObject.Find("cube_character_4_5");
		arrayTiles[149] = GameObject.Find("cube_character_4_6");
		arrayTiles[150] = GameObject.Find("cube_character_5_1");
		arrayTiles[151] = GameObject.Find("cube_character_5_2");
		arrayTiles[152] = GameObject.Find("cube_character_5_3");
		arrayTiles[153] = GameObject.Find("cube_character_5_4");
		arrayTiles[154] = GameObject.Find("cube_character_5_5");
		arrayTiles[155] = GameObject.Find("cube_character_5_6");
		arrayTiles[156] = GameObject.Find("cube_character_6_1");
		arrayTiles[157] = GameObject.Find("cube_character_6_2");
		arrayTiles[158] = GameObject.Find("cube_character_6_3");
		arrayTiles[159] = GameObject.Find("cube_character_6_4");
		arrayTiles[160] = GameObject.Find("cube_character_6_5");
		arrayTiles[161] = GameObject.Find("cube_character_6_6");
		arrayTiles[162] = GameObject.Find("cube_character_7_1");
		arrayTiles[163] = GameObject.Find("cube_character_7_2");
		arrayTiles[164] = GameObject.Find("cube_character_7_3");
		arrayTiles[165] = GameObject.Find("cube_character_7_4");
		arrayTiles[166] = GameObject.Find("cube_character_7_5");
		arrayTiles[167] = GameObject.Find("cube_character_7_6");
		arrayTiles[168] = GameObject.Find("cube_character_8_1");
		arrayTiles[169] = GameObject.Find("cube_character_8_2");
		arrayTiles[170] = GameObject.Find("cube_character_8_3");
		arrayTiles[171] = GameObject.Find("cube_character_8_4");
		arrayTiles[172] = GameObject.Find("cube_character_8_5");
		arrayTiles[173] = GameObject.Find("cube_character_8_6");
		arrayTiles[174] = GameObject.Find("cube_character_9_1");
		arrayTiles[175] = GameObject.Find("cube_character_9_2");
		arrayTiles[176] = GameObject.Find("cube_character_9_3");
		arrayTiles[177] = GameObject.Find("cube_character_9_4");
		arrayTiles[178] = GameObject.Find("cube_character_9_5");
		arrayTiles[179] = GameObject.Find("cube_character_9_6");

		for(int i = 0; i < totaltiles; i++) {
			GameObject go = arrayTiles[i];
			go.AddComponent<TilesScript>();
		}

		// The material is set on the templates before cloning, so every clone made from them also
		// uses it.
		if (globalChapter == 1 && globalLevel == 19) { // Christmas
			changeToChristmasShader();
		}
	}

	public void changeToChristmasShader() {
		Material newMaterial = Resources.Load("Materials/Tile_Arcoiris") as Material;

		for (int i = 0; (i <= (totaltiles - 1)); i++) {
			GameObject go = arrayTiles[i];
			go.GetComponent<Renderer>().material = newMaterial;
		}
	}

	/// <summary>
	/// Only templates are switched off. Clones of inactive templates start inactive, which
	/// removeCloneAndShowAllPuzzleTiles undoes after the file is read.
	/// </summary>
	public void hideAllTiles() {
		for (int i = 0; (i <= (totaltiles - 1)); i++) {
			GameObject go = arrayTiles[i];
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// Makes the templates themselves the puzzle. Their names contain no "(", so
	/// removeCloneAndShowAllPuzzleTiles would throw on this list.
	/// </summary>
	public void addAllTilesToPuzzle() {
		for(int i = 0; (i <= (totaltiles - 1)); i++) {
			GameObject go = arrayTiles[i];
			arrayTilesInPuzzle[i] = go;
		}
		puzzletiles = totaltiles;
	}

	/// <summary>
	/// Performs puzzletiles random swaps of position and rotation between two tiles. The tiles keep
	/// their identity; the set of occupied slots stays the same, and only which tile sits in which
	/// slot changes. Range's upper bound is exclusive, so indices stay in 0..puzzletiles-1. A draw
	/// of the same index twice swaps a tile with itself, and a count of 0 does nothing.
	/// </summary>
	public void randomlyRearrangeAllPuzzleTiles() {
		for(int i = 0; (i <= (puzzletiles - 1)); i++) {
			int quien1 = UnityEngine.Random.Range(0, puzzletiles);
			int quien2 = UnityEngine.Random.Range(0, puzzletiles);

			GameObject go1 = arrayTilesInPuzzle[quien1];
			GameObject go2 = arrayTilesInPuzzle[quien2];

			Vector3 posGo1 = go1.transform.position;
			Quaternion rotGo1 = go1.transform.rotation;

			go1.transform.position = go2.transform.position;
			go1.transform.rotation = go2.transform.rotation;
			go2.transform.position = posGo1;
			go2.transform.rotation = rotGo1;
		}
	}

	/// <summary>
	/// Linear identity scan of the filled puzzle slots, so hideAllUnusedTiles costs totaltiles
	/// times puzzletiles comparisons.
	/// </summary>
	public bool puzzleHasGameObject(GameObject go) {
		for(int i = 0; (i <= (puzzletiles - 1)); i++) {
			if(go.Equals(arrayTilesInPuzzle[i])) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Templates that are not in the puzzle list are switched off. Those that are get another
	/// TilesScript added.
	/// </summary>
	public void hideAllUnusedTiles() {
		for (int i = 0; (i <= (totaltiles - 1)); i++) {
			GameObject go = arrayTiles[i];
			if (!puzzleHasGameObject(go)) {
				go.SetActive(false);
			} else {
				go.AddComponent<TilesScript>();
			}
		}
	}
	
	public void hideAllPuzzleTiles() {
		for (int i = 0; (i <= (puzzletiles - 1)); i++) {
			GameObject go = arrayTilesInPuzzle[i];
			go.SetActive(false);
		}
	}	

	public void showAllPuzzleTiles() {
		for (int i = 0; (i <= (puzzletiles - 1)); i++) {
			GameObject go = arrayTilesInPuzzle[i];
			go.SetActive(true);
		}
	}

	public void removeCloneAndShowAllPuzzleTiles() {
		for (int i = 0; (i <= (puzzletiles - 1)); i++) {
			GameObject go = arrayTilesInPuzzle[i];
			// Cuts the name at its first "(". For example, "cube_circle_3_4(Clone)" becomes
			// "cube_circle_3_4". A name with no "(" makes IndexOf return -1, and Substring then
			// throws.
			go.name = go.name.Substring(0, go.name.IndexOf("("));
			go.SetActive(true);
		}
	}

	public void checkPuzzleTilesWon() {
		// Returns as soon as any puzzle tile is still active, so the game counts as won only when
		// every tile is inactive. An empty puzzle counts as won at once.
		for (int i = 0; (i <= (puzzletiles - 1)); i++) {
			GameObject go = arrayTilesInPuzzle[i];
			if (go.active == true) {
				return;
			}
		}

		// Range's integer upper bound is exclusive, so the result is 1, 2 or 3, chosen at random.
		starsWon = UnityEngine.Random.Range(1, 4);
		showWin = true;
	}

	public void OnGUI() {
		// The skin is reassigned on every OnGUI call, so it also follows any later change to
		// isIPhone4.
		GUI.skin = (isIPhone4 ? skinIPhone4 : skinIPhone3);
	}

	/// <summary>
	/// Maps a rotation code from a puzzle file to a rotation. Matching is exact and case-sensitive,
	/// and any other text gives the identity rotation.
	/// </summary>
	public Quaternion getQuaternionEuler(string r) {
		switch(r) {
		case "L":
			return Quaternion.Euler(rotLeftV.x, rotLeftV.y, rotLeftV.z);
		case "R":
			return Quaternion.Euler(rotRightV.x, rotRightV.y, rotRightV.z);
		case "F":
			return Quaternion.Euler(rotFrontV.x, rotFrontV.y, rotFrontV.z);
		case "B":
			return Quaternion.Euler(rotBackV.x, rotBackV.y, rotBackV.z);
		case "U":
			return Quaternion.Euler(rotUpV.x, rotUpV.y, rotUpV.z);
		case "D":
			return Quaternion.Euler(rotDownV.x, rotDownV.y, rotDownV.z);
		case "-15x":
			return Quaternion.Euler(rotAngulom15xV.x, rotAngulom15xV.y, rotAngulom15xV.z);
		case "-30x":
			return Quaternion.Euler(rotAngulom30xV.x, rotAngulom30xV.y, rotAngulom30xV.z);
		case "-45x":
			return Quaternion.Euler(rotAngulom45xV.x, rotAngulom45xV.y, rotAngulom45xV.z);
		case "-60x":
			return Quaternion.Euler(rotAngulom60xV.x, rotAngulom60xV.y, rotAngulom60xV.z);
		case "-75x":
			return Quaternion.Euler(rotAngulom75xV.x, rotAngulom75xV.y, rotAngulom75xV.z);
		case "-90x":
			return Quaternion.Euler(rotAngulom90xV.x, rotAngulom90xV.y, rotAngulom90xV.z);
		case "-105x":
			return Quaternion.Euler(rotAngulom105xV.x, rotAngulom105xV.y, rotAngulom105xV.z);
		case "-120x":
			return Quaternion.Euler(rotAngulom120xV.x, rotAngulom120xV.y, rotAngulom120xV.z);
		case "-135x":
			return Quaternion.Euler(rotAngulom135xV.x, rotAngulom135xV.y, rotAngulom135xV.z);
		case "-150x":
			return Quaternion.Euler(rotAngulom150xV.x, rotAngulom150xV.y, rotAngulom150xV.z);
		case "-165x":
			return Quaternion.Euler(rotAngulom165xV.x, rotAngulom165xV.y, rotAngulom165xV.z);
		case "-180x":
			return Quaternion.Euler(rotAngulom180xV.x, rotAngulom180xV.y, rotAngulom180xV.z);
		case "165x":
			return Quaternion.Euler(rotAngulo165xV.x, rotAngulo165xV.y, rotAngulo165xV.z);
		case "150x":
			return Quaternion.Euler(rotAngulo150xV.x, rotAngulo150xV.y, rotAngulo150xV.z);
		case "135x":
			return Quaternion.Euler(rotAngulo135xV.x, rotAngulo135xV.y, rotAngulo135xV.z);
		case "120x":
			return Quaternion.Euler(rotAngulo120xV.x, rotAngulo120xV.y, rotAngulo120xV.z);
		case "105x":
			return Quaternion.Euler(rotAngulo105xV.x, rotAngulo105xV.y, rotAngulo105xV.z);
		case "90x":
			return Quaternion.Euler(rotAngulo90xV.x, rotAngulo90xV.y, rotAngulo90xV.z);
		case "75x":
			return Quaternion.Euler(rotAngulo75xV.x, rotAngulo75xV.y, rotAngulo75xV.z);
		case "60x":
			return Quaternion.Euler(rotAngulo60xV.x, rotAngulo60xV.y, rotAngulo60xV.z);
		case "45x":
			return Quaternion.Euler(rotAngulo45xV.x, rotAngulo45xV.y, rotAngulo45xV.z);
		case "30x":
			return Quaternion.Euler(rotAngulo30xV.x, rotAngulo30xV.y, rotAngulo30xV.z);
		case "15x":
			return Quaternion.Euler(rotAngulo15xV.x, rotAngulo15xV.y, rotAngulo15xV.z);
		case "0x":
			return Quaternion.Euler(rotAngulo0xV.x, rotAngulo0xV.y, rotAngulo0xV.z);
		case "-15y":
			return Quaternion.Euler(rotAngulom15yV.x, rotAngulom15yV.y, rotAngulom15yV.z);
		case "-30y":
			return Quaternion.Euler(rotAngulom30yV.x, rotAngulom30yV.y, rotAngulom30yV.z);
		case "-45y":
			return Quaternion.Euler(rotAngulom45yV.x, rotAngulom45yV.y, rotAngulom45yV.z);
		case "-60y":
			return Quaternion.Euler(rotAngulom60yV.x, rotAngulom60yV.y, rotAngulom60yV.z);
		case "-75y":
			return Quaternion.Euler(rotAngulom75yV.x, rotAngulom75yV.y, rotAngulom75yV.z);
		case "-90y":
			return Quaternion.Euler(rotAngulom90yV.x, rotAngulom90yV.y, rotAngulom90yV.z);
		case "-105y":
			return Quaternion.Euler(rotAngulom105yV.x, rotAngulom105yV.y, rotAngulom105yV.z);
		case "-120y":
			return Quaternion.Euler(rotAngulom120yV.x, rotAngulom120yV.y, rotAngulom120yV.z);
		case "-135y":
			return Quaternion.Euler(rotAngulom135yV.x, rotAngulom135yV.y, rotAngulom135yV.z);
		case "-150y":
			return Quaternion.Euler(rotAngulom150yV.x, rotAngulom150yV.y, rotAngulom150yV.z);
		case "-165y":
			return Quaternion.Euler(rotAngulom165yV.x, rotAngulom165yV.y, rotAngulom165yV.z);
		case "-180y":
			return Quaternion.Euler(rotAngulom180yV.x, rotAngulom180yV.y, rotAngulom180yV.z);
		case "165y":
			return Quaternion.Euler(rotAngulo165yV.x, rotAngulo165yV.y, rotAngulo165yV.z);
		case "150y":
			return Quaternion.Euler(rotAngulo150yV.x, rotAngulo150yV.y, rotAngulo150yV.z);
		case "135y":
			return Quaternion.Euler(rotAngulo135yV.x, rotAngulo135yV.y, rotAngulo135yV.z);
		case "120y":
			return Quaternion.Euler(rotAngulo120yV.x, rotAngulo120yV.y, rotAngulo120yV.z);
		case "105y":
			return Quaternion.Euler(rotAngulo105yV.x, rotAngulo105yV.y, rotAngulo105yV.z);
		case "90y":
			return Quaternion.Euler(rotAngulo90yV.x, rotAngulo90yV.y, rotAngulo90yV.z);
		case "75y":
			return Quaternion.Euler(rotAngulo75yV.x, rotAngulo75yV.y, rotAngulo75yV.z);
		case "60y":
			return Quaternion.Euler(rotAngulo60yV.x, rotAngulo60yV.y, rotAngulo60yV.z);
		case "45y":
			return Quaternion.Euler(rotAngulo45yV.x, rotAngulo45yV.y, rotAngulo45yV.z);
		case "30y":
			return Quaternion.Euler(rotAngulo30yV.x, rotAngulo30yV.y, rotAngulo30yV.z);
		case "15y":
			return Quaternion.Euler(rotAngulo15yV.x, rotAngulo15yV.y, rotAngulo15yV.z);
		case "0y":
			return Quaternion.Euler(rotAngulo0yV.x, rotAngulo0yV.y, rotAngulo0yV.z);
		default:
			return Quaternion.Euler(0, 0, 0);
		}
	}
	
	public void setPuzzleTileRotation(GameObject go, string r) {
		go.transform.rotation = getQuaternionEuler(r);
	}
	
	public Quaternion parseQuaternionFromEulerString(string sourceString) {
		// Expects "(x,y,z)". The first and last characters are dropped, whatever they are, and the
		// rest is split on commas. Strings shorter than two characters, or with fewer than three
		// parts, throw.
		string cleanedString = sourceString.Substring(1, sourceString.Length - 2);
		Vector3 rot;
		string[] tokens = cleanedString.Split(","[0]);
		
		// float.Parse follows the current culture's number format. A non-number throws and stops
		// the puzzle load.
		rot.x = float.Parse(tokens[0]);
		rot.y = float.Parse(tokens[1]);
		rot.z = float.Parse(tokens[2]);
		
		return Quaternion.Euler(rot.x, rot.y, rot.z);
	}
	
	public Vector3 parseVector3FromString(string sourceString) {
		// Example: "(10,0,-5)" with adjustX=2 and every other offset 0 gives x = 12 * 0.179 =
		// 2.148, y = 0 and z = -5 * 0.179 = -0.895.
		float multiplier = .179f;
		string cleanedString = sourceString.Substring(1, sourceString.Length - 2);
		Vector3 pos;
		string[] tokens = cleanedString.Split(","[0]);
		
		pos.x = float.Parse(tokens[0]) + adjustX + adjustGX;
		pos.y = float.Parse(tokens[1]) + adjustY + adjustGY;
		pos.z = float.Parse(tokens[2]) + adjustZ + adjustGZ;

		pos.x *= multiplier; 
		pos.y *= multiplier; 
		pos.z *= multiplier; 

		return pos;
	}
	
	public void setPuzzleTilePosition(GameObject go, string pos) {
		Vector3 posV3 = parseVector3FromString(pos);
		go.transform.position = posV3;
	}

	public void processPuzzleLine(string puzzleLine) {
		// IndexOf > 0 skips lines with no "=", and also lines that start with one, so blank lines
		// are ignored. Keys the switch does not know are ignored too.
		if(puzzleLine.IndexOf("=") > 0) {
			string[] tokens;
			// Splits at the first "=" and trims both sides. Trimming also removes the trailing
			// carriage return that Windows line endings leave after the split on "\n".
			string lpar = puzzleLine.Substring(0, puzzleLine.IndexOf("=")).Trim();
			string rpar = puzzleLine.Substring(puzzleLine.IndexOf("=") + 1).Trim();
			
			switch(lpar) {
			case "tile": // tile=id|pos|rot
				tokens = rpar.Split("|"[0]);
				int tileid = int.Parse(tokens[0]);
				string tilepos = tokens[1];
				string tilerot = tokens[2];
				// Example: "tile=54|(10,0,-5)|L" with zero offsets clones template 54 at (1.79, 0,
				// -0.895) with the L rotation. Ids must index a filled template slot (0-179), and
				// the same id may appear more than once to make several clones.
				arrayTilesInPuzzle[puzzletiles] = (GameObject) Instantiate(arrayTiles[tileid], parseVector3FromString(tilepos), getQuaternionEuler(tilerot));
				puzzletiles++;
				break;
			case "tilex": // tilex=id|pos|rot
				tokens = rpar.Split("|"[0]);
				int tileidx = int.Parse(tokens[0]);
				string tileposx = tokens[1];
				string tilerotx = tokens[2];
				// Like tile, but the rotation is given as an explicit "(x,y,z)" Euler string
				// instead of a code.
				arrayTilesInPuzzle[puzzletiles] = (GameObject) Instantiate(arrayTiles[tileidx], parseVector3FromString(tileposx), parseQuaternionFromEulerString(tilerotx));
				puzzletiles++;
				break;
			// GENERAL MOVER!
			case "adjustx":
				adjustX = float.Parse(rpar);
				break;
			case "adjusty":
				adjustY = float.Parse(rpar);
				break;
			case "adjustz":
				adjustZ = float.Parse(rpar);
				break;
			case "adjustgx":
				adjustGX = float.Parse(rpar);
				break;
			case "adjustgy":
				adjustGY = float.Parse(rpar);
				break;
			case "adjustgz":
				adjustGZ = float.Parse(rpar);
				break;
			case "cameraFOV":
				// Stores the value for this instance and for originalFOV, then pushes it to the
				// joystick and resets its view.
				cameraFOV = float.Parse(rpar);
				originalFOV = cameraFOV;
				joystickSingle.cameraFOV = float.Parse(rpar);
				joystickSingle.ResetFieldOfView();
				break;
			case "cameraPivotRot":
				// Goes through the same offset and 0.179 scale as positions. Example: "(0,100,0)"
				// with zero offsets becomes (0, 17.9, 0).
				cameraPivotRot = parseVector3FromString(rpar);
				joystickSingle.cameraPivotRot = parseVector3FromString(rpar);
				joystickSingle.ResetCamera();
				break;
			}
		}
	}

	/// <summary>
	/// Defaults used when a file lacks camera lines. Set by processPuzzleLine and kept on the
	/// instance afterwards.
	/// </summary>
	private float cameraFOV = 73.0f;
	private Vector3 cameraPivotRot = new Vector3(0, 0, 0);
	
	public void createPuzzleFromFile() {
		// Indices are one-based in the path. Example: chapter 0, level 18 loads
		// "Puzzles/Chapter1/Level19".
		string fullPath = "Puzzles/Chapter" + (globalChapter + 1) + "/Level" + (globalLevel + 1);
		TextAsset txt = Resources.Load(fullPath) as TextAsset;
		// Starting at 0 makes the file's tile lines fill arrayTilesInPuzzle from slot 0, replacing
		// whatever a previous level left there.
		puzzletiles = 0;
		hideAllTiles();
		
		// A missing resource leaves the puzzle empty, which checkPuzzleTilesWon treats as already
		// won.
		if(txt != null) {
			string text = txt.text;
			string[] puzzleLines = text.Split("\n"[0]);
			for(int i = 0; i < puzzleLines.Length; i++) {
				processPuzzleLine(puzzleLines[i]);
			}
		}

		originalFOV = cameraFOV;

		// Integer division drops an odd tile. Example: 144 tiles at level index 10 give 72*1750 =
		// 126000, 72*2150 = 154800 and 72*2550 = 183600.
		star1Points = ((puzzletiles / 2) * (1800 - (globalLevel*5)));
		star2Points = ((puzzletiles / 2) * (2200 - (globalLevel*5)));
		star3Points = ((puzzletiles / 2) * (2600 - (globalLevel*5)));

		// Must run after the file is read. Every clone here carries Instantiate's "(Clone)"
		// suffix, which the name trimming relies on.
		removeCloneAndShowAllPuzzleTiles();
	}

	// Timestamp / interstitial
	public static int GetCurrentTime() {
		// Whole seconds since the Unix epoch in UTC, truncated to int.
		return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static int SecondsSinceLastInterstitial() {
		// lastInterstitialTime starts at 0, so until it is set this returns the full seconds since
		// the epoch.
		return GetCurrentTime() - lastInterstitialTime;
	}
}
