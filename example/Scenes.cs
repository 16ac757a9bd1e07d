// The game's scenes as the host builds them: each function makes the objects that the scripts
// look up or are given, with the field values a designer would set. Missing art is left out:
// objects have no meshes or textures.
using UnityEngine;

public static class Scenes {
	/// <summary>Registers the scenes in build order.</summary>
	public static void Register() {
		// Registration order is the build order. MainMenu is index 0 and IOSGoogleCloudUseExample
		// is index 6, the indices Program.Show reads through Application.loadedLevel.
		Host.AddScene("MainMenu", MainMenu);
		// Level takes width, height, colours and shapes. That is a 3 by 3 board with 2 colours and
		// 2 shapes here, and 4 by 4 with 3 colours and 2 shapes in the harder scene.
		Host.AddScene("LevelGeneration", () => Level(3, 3, 2, 2));
		Host.AddScene("LevelGenerationHarder", () => Level(4, 4, 3, 2));
		Host.AddScene("TimeAttack", TimeAttack);
		Host.AddScene("Highscores", Highscores);
		Host.AddScene("IOSPlayServiceExample", () => { Common(); Obj("IOSPlayServiceExample").AddComponent<IOSPlayServiceExample>(); });
		Host.AddScene("IOSGoogleCloudUseExample", () => { Common(); Obj("IOSGoogleCloudUseExample").AddComponent<IOSGoogleCloudUseExample>(); });
	}

	/// <summary>
	/// The tag and parent are set before SetActive, so an object made inactive still carries both;
	/// the defaults give an active, untagged top-level object.
	/// </summary>
	static GameObject Obj(string name, string tag = "Untagged", bool active = true, GameObject parent = null) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	/// <summary>One object for each named GameObject field of the script, named after the field.</summary>
	static void Fields(object script, bool active, string tag, params string[] fields) {
		// GetField finds only public fields; for a name the script lacks it returns null, and
		// SetValue then throws NullReferenceException. Each new object takes its field's name and
		// gets the given tag and active state.
		foreach (string field in fields) script.GetType().GetField(field).SetValue(script, Obj(field, tag, active));
	}

	static UILabel Label(string name) {
		return Obj(name).AddComponent<UILabel>();
	}

	/// <summary>What every scene has: the camera, sound, analytics and the HUD root.</summary>
	static Countly Common() {
		// The MainCamera tag lets Camera.main find this camera. Level reads Camera.main, so it
		// must call Common first.
		GameObject camera = Obj("Main Camera", "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<iTweenEvent>().tweenName = "CamShake";
		camera.AddComponent<iTweenEvent>().tweenName = "LilCamShake";
		Obj("SoundManager", "SoundManager").AddComponent<SoundManager>();
		Obj("HUDRoot").AddComponent<HUDRoot>();
		// The Countly component is returned so Level can hand it to the game manager; the other
		// scenes drop it.
		return Obj("Countly", "Countly").AddComponent<Countly>();
	}

	static _MenuLogic Menu() {
		_MenuLogic menu = Obj("Menu").AddComponent<_MenuLogic>();
		// The difficulty buttons start hidden and the regular menu starts shown.
		menu.DifficultyButtons = Obj("DifficultyButtons", active: false);
		menu.RegularMenu = Obj("RegularMenu");
		return menu;
	}

	static void MainMenu() {
		Common();
		// Only MainMenu gives the menu a TranslatedLabel; in the other scenes that field keeps its
		// default.
		Menu().TranslatedLabel = Label("TranslatedLabel");
		Obj("QuitButton").AddComponent<SolveiPhoneQuit>().Tutorial = false;
		// The two buttons share one script and differ only by the Tutorial flag.
		Obj("TutorialButton").AddComponent<SolveiPhoneQuit>().Tutorial = true;
		GameObject mascot = Obj("Mascot");
		mascot.AddComponent<_Burp>().anim = mascot.AddComponent<Animator>();
	}

	static _GameManager Level(int width, int height, int colors, int shapes) {
		Countly countly = Common();
		Menu();
		_GameManager gm = Obj("_GameManager", "GameManager").AddComponent<_GameManager>();
		gm.width = width;
		gm.height = height;
		gm.possiblecolors = colors;
		gm.possibleshapes = shapes;
		// Camera.main here is the camera that Common made above.
		gm.myCamera = Camera.main.gameObject;
		gm.myCountly = countly;
		gm.NotifText = Obj("NotifText").AddComponent<HUDText>();
		gm.TutorialLabel = Label("TutorialLabel");
		gm.PlayerObject = PlayerPrefab();
		// One TileButton prefab, with its collider, serves all three tile prefabs as their
		// HUDprefab.
		GameObject button = Host.Prefab("TileButton");
		button.AddComponent<myButton>();
		button.AddComponent<BoxCollider>();
		// Shape numbers 0, 1 and 2 are square, circle and triangle, matching the order of the S, C
		// and T letters that Program.Show prints.
		gm.SquareTile = TilePrefab("SquareTile", 0, button);
		gm.CircleTile = TilePrefab("CircleTile", 1, button);
		gm.TriangleTile = TilePrefab("TriangleTile", 2, button);
		// TopButtons and UndoCant start active and the rest start hidden; the last group is tagged
		// CanCannot instead of Untagged.
		Fields(gm, true, "Untagged", "TopButtons", "UndoCant");
		Fields(gm, false, "Untagged", "VictoryLabel", "NoMoreMovesLabel", "TalkPlane", "TutorialTop", "TutorialBottom",
			"TutorialLevel0", "TutorialLevel1", "TutorialLevel2", "TutorialLevel3", "EasyIcon", "MediumIcon", "HardIcon",
			"DamnIcon", "TapIcon", "TryNewDifficulty");
		Fields(gm, false, "CanCannot", "NoDiagonal", "YesHorizontal", "NotBlack", "NotBlue", "NotGreen", "NotRed", "NotYellow",
			"NotCircle2", "NotCircle3", "NotCircle4", "NotCircle5", "NotSquare2", "NotSquare3", "NotSquare4", "NotSquare5", "NotTriangle");
		return gm;
	}

	static GameObject PlayerPrefab() {
		GameObject player = Host.Prefab("_Player");
		_Player p = player.AddComponent<_Player>();
		p.anim = player.AddComponent<Animator>();
		// Each visual is a child with a Renderer, stored by reflection in the _Player field of the
		// same name; a part without such a public field would throw.
		foreach (string part in new[] { "visualCube", "visualSphere", "visualTriangle" }) {
			GameObject visual = Obj(part, parent: player);
			visual.AddComponent<Renderer>();
			typeof(_Player).GetField(part).SetValue(p, visual);
		}
		foreach (string part in new[] { "Eye", "core", "mchar" }) typeof(_Player).GetField(part).SetValue(p, Obj(part, parent: player));
		foreach (string trail in new[] { "TrailGreen", "TrailBlue", "TrailRed", "TrailWhite" }) {
			GameObject go = Obj(trail, parent: player);
			go.AddComponent<ParticleSystem>();
			typeof(_Player).GetField(trail).SetValue(p, go);
		}
		// The effects are prefabs of their own, not children of the player.
		p.JumpEffect = Host.Prefab("JumpEffect");
		p.ChompEffect = Host.Prefab("ChompEffect");
		p.SpawnEffect = Host.Prefab("SpawnEffect");
		return player;
	}

	static GameObject TilePrefab(string name, int shape, GameObject button) {
		GameObject tile = Host.Prefab(name);
		// Program.Show finds the board's tiles through the Tile tag.
		tile.tag = "Tile";
		tile.AddComponent<Renderer>();
		_TilePuzzle tp = tile.AddComponent<_TilePuzzle>();
		tp.Shape = shape;
		tp.HUDprefab = button;
		tp.Candy = Obj("Candy", parent: tile);
		tp.Candy.AddComponent<Renderer>();
		// The helper starts active because Obj defaults to active; Program.Show reads its
		// activeSelf to mark a tile with +.
		tp.PossibleTileHelper = Obj("PossibleTileHelper", parent: tile);
		return tile;
	}

	static void TimeAttack() {
		// Time attack reuses the 3 by 3 level and adds _TimeAttack to the same _GameManager
		// object, with a starting time of 70.
		_TimeAttack ta = Level(3, 3, 2, 2).gameObject.AddComponent<_TimeAttack>();
		ta.StartingTime = 70;
		ta.TimeLabel = Label("TimeLabel");
		ta.ScoreLabel = Label("ScoreLabel");
		ta.MovesLabel = Label("MovesLabel");
	}

	static void Highscores() {
		Common();
		Menu();
		Obj("HighscoreItem").AddComponent<_HighscoreItem>().scoreLabel = Label("scoreLabel");
	}
}
