/*
 * Gives every test a base class, GameTest, that routes console output into a per-test log and
 * rebuilds the scene. Parallel runs are switched off because all tests share the engine's static
 * scene, PlayerPrefs and input state. Helpers run typed commands, lose a run, read labels and
 * reach the GameManager, the single hero under it and the ground parts under its GroundControl
 * child. RunTests drives runs through the HUD, scrolling, part recycling, coins, game-over, ads,
 * retry, revive and zoom.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game anew through the host's scene, with empty prefs, signed out.
public abstract class GameTest
{
	protected readonly StringWriter log = new StringWriter();

	protected GameTest() {
		// A fresh writer per test means that log holds only this test's prints, such as ad calls,
		// score reports and Java bridge calls.
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		Social.localUser = new Social.LocalUser();
		Player.Load();
	}

	protected static void Run(params string[] commands) {
		foreach (string command in commands) {
			Player.Run(command);
		}
	}

	// A tap starts the scroll, which carries the hero out of the view in under three seconds.
	protected static void Lose() {
		Run("tap", "wait 3");
	}

	protected static string Text(string name) {
		// Find sees only active objects, so a label that is hidden gives null and this throws.
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	protected static GameManager Game { get { return GameManager.Instance(); } }

	/// <summary>
	/// Single throws unless exactly one hero sits under the GameManager, so each use also checks
	/// that.
	/// </summary>
	protected static HeroController Hero { get { return Game.GetComponentsInChildren<HeroController>().Single(); } }

	protected static Transform[] Parts {
		get {
			Transform ground = Game.transform.FindChild("GroundControl");
			return Enumerable.Range(0, ground.childCount).Select(ground.GetChild).ToArray();
		}
	}

	/// <summary>
	/// With the host's collider, centre z 7 and depth 30 give min z 7 - 15 = -8 and max z 7 + 15 =
	/// 22, shifted by the GameManager's own position.
	/// </summary>
	protected static Bounds View { get { return Game.GetComponent<Collider>().bounds; } }
}

public class RunTests : GameTest
{
	[Fact]
	public void StartingARunResetsTheHudPlacesTheHeroAndFillsTheView() {
		PlayerPrefs.SetInt("ZoomLevel", 1);
		PlayerPrefs.SetInt("best_score", 7);
		PlayerPrefs.SetInt("ActiveCharacter", 2);
		// The scene built in the constructor has already read the prefs in its first frame, so a
		// second Load is needed to apply them.
		Player.Load();

		Assert.Equal(new[] { "0", "Best: 7", "0 C" }, new[] { Text("Score"), Text("Best"), Text("Coins") });
		Assert.Equal(CharactersProvider.Characters()[2].prefabName + "(Clone)", Hero.gameObject.name);
		Assert.Equal(-1f, Hero.transform.position.z, 3);
		Assert.Equal(0.5f, Hero.transform.position.y, 3);
		Transform[] parts = Parts;
		Assert.StartsWith("StartPart", parts[0].gameObject.name);
		// Parts alternate between road and ground after the start part, and each one begins
		// exactly where the previous one ends.
		for (int i = 1; i < parts.Length; i++) {
			Assert.StartsWith(i % 2 == 1 ? "road" : "ground", parts[i].gameObject.name);
			Assert.Equal(parts[i - 1].GetComponent<Collider>().bounds.max.z, parts[i].GetComponent<Collider>().bounds.min.z, 3);
		}
		Assert.True(parts.Last().GetComponent<Collider>().bounds.max.z >= View.max.z);
		Assert.Contains("Ads: hide banner", log.ToString());
		// Zoom level 1 gives size 4, while level 0 gives 2 (see the zoom test).
		Assert.Equal(4f, GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize);
	}

	[Fact]
	public void ATapHopsScoresAndStartsTheScroll() {
		float start = Parts[0].localPosition.z;
		Run("wait 1");
		Assert.Equal(start, Parts[0].localPosition.z);

		Run("tap");
		Assert.Equal("SCORE: 1", Text("Score"));
		Assert.Equal(0f, Hero.transform.localPosition.z, 3);
		Run("wait 0.5");
		Assert.True(Parts[0].localPosition.z < start);
	}

	[Fact]
	public void TheScrollSpeedsUpOneStepEveryShiftAccelerationTime() {
		Game.ShiftAccelerationTime = 1;
		// Speed starts at 2 rows a second, which is -2/30 per frame, and gains 0.1 each second:
		// about 0.83 s in the step is still -2/30, at about 1.27 s it is -2.1/30, and at about 2.1
		// s it is -2.2/30.
		Run("tap", "wait 0.8");
		Assert.Equal(-2f / 30, Step(), 4);
		Run("wait 0.4");
		Assert.Equal(-2.1f / 30, Step(), 4);
		Run("wait 0.8");
		Assert.Equal(-2.2f / 30, Step(), 4);

		// A zero step time turns the acceleration off.
		Game.ShiftAccelerationTime = 0;
		// Setting the time to zero brings back the base speed at once.
		Assert.Equal(-2f / 30, Step(), 4);
	}

	// How far one frame moves the hero; behind local z = -4 that is the plain scroll speed.
	static float Step() {
		float z = Hero.transform.localPosition.z;
		// A wait of 0.03 s is exactly one frame, because 0.03 × 30 = 0.9 rounds to 1.
		Run("wait 0.03");
		return Hero.transform.localPosition.z - z;
	}

	[Fact]
	public void PartsBehindTheViewGoAndNewOnesComeInFrontWithTheScore() {
		Run("tap", "tap", "tap", "tap", "tap", "tap", "tap", "tap", "wait 1");

		Assert.DoesNotContain(Parts, p => p.gameObject.name.StartsWith("StartPart"));
		Assert.All(Parts, p => Assert.True(p.GetComponent<Collider>().bounds.max.z >= View.min.z));
		Assert.True(Parts.Last().GetComponent<Collider>().bounds.max.z >= View.max.z);
		ObjectGenerator newest = Parts.Last(p => p.gameObject.name.StartsWith("road")).GetComponentsInChildren<ObjectGenerator>().Single();
		// The newest road's count must equal the eight hops made.
		Assert.Equal(8, newest.roadsPassed);
	}

	[Fact]
	public void APickedCoinShowsAndTheGameOverBanksIt() {
		PlayerPrefs.SetInt("Coins", 3);
		Run("click GameManager OnPickupCoin");
		Assert.Equal("1 C", Text("Coins"));

		Lose();
		// The 3 stored coins plus the 1 picked up give 4 once the game-over banks them.
		Assert.Equal(4, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void LeavingTheViewEndsTheRun() {
		// The sign-in succeeds at once, so the user is authenticated before the run ends.
		Social.localUser.Authenticate(success => { });
		Run("click GameManager OnPickupCoin", "tap");
		Assert.Null(GameObject.Find("GameoverPanel"));
		Run("wait 3");

		Assert.False(Hero.enabled);
		Assert.Null(GameObject.Find("IngamePanel"));
		Assert.Equal("BEST: 1", Text("GameoverBest"));
		Assert.NotNull(GameObject.Find("NewRecord"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("best_score"));
		Assert.True(GameObject.Find("GameOverTrack").GetComponent<AudioSource>().isPlaying);
		Assert.Contains("Ads: show banner", log.ToString());
		Assert.Contains("Report score 1 to " + GameSettings.leaderboardid, log.ToString());

		// The earned coins are counted up while the buttons hide, then the buttons scale back in.
		Assert.Null(GameObject.Find("Retry"));
		Run("wait 2");
		// The collected count falls to 0 as the total rises to 1.
		Assert.Equal(new[] { "0", "1" }, new[] { Text("CollectedCoins"), Text("TotalCoins") });
		Assert.Equal(1f, GameObject.Find("Retry").transform.localScale.x);
		Assert.Equal(1f, GameObject.Find("ChangeCharacter").transform.localScale.x);
	}

	[Fact]
	public void TheRecordBannerShowsOnlyForAStrictlyHigherScore() {
		// A score of 1 against a best of 1 is not strictly higher, so no banner shows and the best
		// stays 1.
		PlayerPrefs.SetInt("best_score", 1);
		Lose();
		Assert.Null(GameObject.Find("NewRecord"));
		Assert.Equal("BEST: 1", Text("GameoverBest"));
	}

	[Fact]
	public void EveryFifthDeathShowsAnInterstitialUnlessAdsAreRemoved() {
		for (int death = 1; death <= 5; death++) {
			// Each pass checks the log after the deaths so far, so only the fifth loss may show
			// the interstitial.
			Assert.DoesNotContain("interstitial", log.ToString());
			Run("click GameManager OnRetry");
			Lose();
		}
		Assert.Contains("Ads: show interstitial", log.ToString());

		PlayerPrefs.SetInt("AdRemoved", 1);
		// The log is emptied so that the second round's check sees only its own output.
		log.GetStringBuilder().Clear();
		for (int death = 1; death <= 5; death++) {
			Run("click GameManager OnRetry");
			Lose();
		}
		Assert.DoesNotContain("interstitial", log.ToString());
		Assert.Null(GameObject.Find("RemoveAds"));
	}

	[Fact]
	public void RetryStartsAFreshRun() {
		Run("click GameManager OnPickupCoin");
		Lose();
		Run("click GameManager OnRetry");

		Assert.Equal(new[] { "0", "0 C" }, new[] { Text("Score"), Text("Coins") });
		Assert.Null(GameObject.Find("GameoverPanel"));
		Assert.True(Hero.enabled);
		Assert.Equal(0, Hero.score);
		Assert.Equal(-1f, Hero.transform.position.z, 3);
		Assert.StartsWith("StartPart", Parts[0].gameObject.name);
	}

	[Fact]
	public void ContinueRevivesOnceARunWhereTheHeroLastLanded() {
		// This is captured before the loss, while Parts[1] is still the first road, where Lose's
		// single hop lands.
		Transform landing = Parts[1];
		Lose();
		Run("click Continue OnRestoreLife");

		Assert.Null(GameObject.Find("GameoverPanel"));
		Assert.NotNull(GameObject.Find("IngamePanel"));
		Assert.True(Hero.enabled);
		Bounds ground = landing.GetComponent<Collider>().bounds;
		Assert.InRange(Hero.transform.position.z, ground.min.z, ground.max.z);

		// The scroll goes on, and the next loss offers no second revive until a new run.
		Run("wait 3");
		Assert.NotNull(GameObject.Find("GameoverPanel"));
		// The revive is spent, so the second loss of this run hides Continue, and a retry brings
		// it back.
		Assert.Null(GameObject.Find("Continue"));
		Run("click GameManager OnRetry");
		Lose();
		Assert.NotNull(GameObject.Find("Continue"));
	}

	[Fact]
	public void ZoomMovesTheCameraOverOneSecondAndKeepsTheLevel() {
		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		// Zoom level 0 gives size 2 and level 1 gives 4, so half a second into the move the size
		// lies between 2.5 and 3.5.
		Assert.Equal(2f, camera.orthographicSize);
		Run("click GameManager OnChangeZoom", "wait 0.5");
		Assert.InRange(camera.orthographicSize, 2.5f, 3.5f);
		Run("wait 0.5");
		Assert.Equal(4f, camera.orthographicSize);
		Assert.Equal(1, PlayerPrefs.GetInt("ZoomLevel"));
		Run("click GameManager OnChangeZoom", "wait 1");
		Assert.Equal(2f, camera.orthographicSize);
		Assert.Equal(0, PlayerPrefs.GetInt("ZoomLevel"));

		Lose();
		Run("click GameManager OnChangeZoom", "wait 1");
		Assert.Equal(2.15f, camera.orthographicSize);
		Assert.Equal(0, PlayerPrefs.GetInt("ZoomLevel"));
	}

	[Fact]
	public void TheShiftAfterAHopEndsWithTheHeroAtOrBehindZero() {
		Run("tap", "tap", "tap");
		// Three hops carry the hero past local z 0, and the shift then brings it back to 0 or
		// behind within half a second.
		Assert.True(Hero.transform.localPosition.z > 0);
		Run("wait 0.5");
		Assert.True(Hero.transform.localPosition.z <= 0);
	}
}
