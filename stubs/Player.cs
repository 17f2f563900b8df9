// The host: does the Unity player's part. Builds the scene that the editor would hold, with blank
// placeholder objects and prefabs, runs frames of 1/30 s and reads one typed command a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	static bool quit;

	public static void Main() {
		Application.quitting += () => quit = true;
		Load();
		Print();
		string line;
		while (!quit && (line = Console.ReadLine()) != null) {
			Run(line);
			Print();
		}
	}

	// Empties the scene, builds it anew and runs its first frame, where GameManager starts a run.
	public static void Load() {
		Engine.Clear();
		quit = false;

		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		Child(camera, "GameOverTrack").AddComponent<AudioSource>();
		GameObject rightStick = new GameObject("RightStick"), leftStick = new GameObject("LeftStick");

		GameObject ingame = new GameObject("IngamePanel");
		Text score = Label(ingame, "Score"), best = Label(ingame, "Best"), coins = Label(ingame, "Coins");

		GameObject gameover = new GameObject("GameoverPanel");
		gameover.SetActive(false);
		GameOverMenu menu = gameover.AddComponent<GameOverMenu>();
		Text gameoverBest = Label(gameover, "GameoverBest");
		menu.CollectedCoins = new[] { Label(gameover, "CollectedCoins") };
		menu.TotalCoins = new[] { Label(gameover, "TotalCoins") };
		menu.HideOnCountButtons = new[] { Child(gameover, "Retry").AddComponent<Button>(), Child(gameover, "ChangeCharacter").AddComponent<Button>() };
		menu.RemoveAdsButton = Child(gameover, "RemoveAds");
		menu.LeaderboardButton = Child(gameover, "Leaderboard");
		Child(gameover, "Continue").AddComponent<RestoreLife>();
		Text record = Label(gameover, "NewRecord");
		record.text = "NEW RECORD!";

		GameObject shop = new GameObject("ShopMenu");
		shop.SetActive(false);
		menu.shopMenu = shop;
		CharacterStore store = shop.AddComponent<CharacterStore>();
		store._charNameTitle = new[] { Label(shop, "CharacterName") };
		store._charPrice = new[] { Label(shop, "Price") };
		store._buttonTitle = new[] { Label(shop, "BuyTitle") };
		store._walletCount = new[] { Label(shop, "Wallet") };
		store._buttonAddCoins = new[] { Child(shop, "AddCoins").AddComponent<Button>() };
		store._playerStage = Child(shop, "Stage");

		// The hero starts on the start part's last row, one hop before the first road.
		GameObject start = Part("StartPart", 10);
		Child(start, "Respawn", new Vector3(0, 0.5f, 9.5f)).tag = "Respawn";
		Engine.Register(start);
		foreach (string name in new[] { "road1", "road2" }) {
			GameObject road = Part(name, 1);
			Child(road, "Spawner").AddComponent<ObjectGenerator>();
			Engine.Register(road);
		}
		Engine.Register(Part("ground1", 1));
		Engine.Register(Part("ground2", 1));
		foreach (CharactersProvider.CharacterInfo info in CharactersProvider.Characters()) {
			GameObject hero = new GameObject(info.prefabName);
			hero.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.8f);
			hero.AddComponent<Rigidbody>();
			hero.AddComponent<HeroController>();
			Engine.Register(hero);
		}

		// The view: from 8 rows behind the start to 22 ahead.
		GameObject go = new GameObject("GameManager");
		BoxCollider view = go.AddComponent<BoxCollider>();
		view.center = new Vector3(0, 0, 7);
		view.size = new Vector3(20, 10, 30);
		GameManager gameManager = go.AddComponent<GameManager>();
		gameManager.IngamePanel = ingame;
		gameManager.GameoverPanel = gameover;
		gameManager.IngameScoreText = new[] { score };
		gameManager.IngameBestScore = new[] { best, gameoverBest };
		gameManager.NewRecordText = record.gameObject;
		gameManager.earnedCoinsText = new[] { coins };
		gameManager.rightStick = rightStick;
		gameManager.leftStick = leftStick;

		Engine.Frame();
	}

	// Runs one command, then one frame, or as many frames as a wait takes.
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		switch (words.Length > 0 ? words[0] : "") {
			case "tap":
				Engine.Tap();
				break;
			case "escape":
				Engine.Press(KeyCode.Escape);
				break;
			case "click" when words.Length == 3:
				GameObject target = GameObject.Find(words[1]);
				if (target) {
					target.SendMessage(words[2]);
				} else {
					Console.WriteLine("No active object " + words[1]);
				}
				break;
			case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				// A wait becomes a whole number of 1/30 s frames: 0.03 s gives 0.9, which rounds
				// to 1 frame, 3 s gives 90 frames, and anything under half a frame gives none.
				frames = (int) Math.Round(seconds / Time.deltaTime);
				break;
			default:
				Console.WriteLine("Commands: tap, escape, click OBJECT METHOD, wait SECONDS");
				// An unknown or malformed command prints the help and returns before any frame
				// runs.
				return;
		}
		for (int i = 0; i < frames && !quit; i++) {
			Engine.Frame();
		}
	}

	static void Print() {
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) {
			Console.WriteLine(t.gameObject.name + ": " + t.text);
		}
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition = default) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static Text Label(GameObject parent, string name) {
		return Child(parent, name).AddComponent<Text>();
	}

	// A ground part: `rows` rows long, from its origin forward.
	static GameObject Part(string name, int rows) {
		GameObject part = new GameObject(name);
		BoxCollider collider = part.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0, rows / 2f);
		collider.size = new Vector3(20, 1, rows);
		return part;
	}
}
