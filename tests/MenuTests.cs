/*
 * Drives the game-over panel, the character store and the menu stack through the host's typed
 * commands, then checks labels, PlayerPrefs and the captured console output. Button handlers are
 * reached with "click OBJECT METHOD", which calls a method by name on an active object's
 * behaviours. Lose ends a one-hop run before the menus are used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TheGameOverMenuSharesRanksRatesAndQuits() {
		Lose();
		Assert.NotNull(GameObject.Find("RemoveAds"));

		Run("click GameoverPanel onShare");
		// The Java bridge prints string arguments in quotes, so the link followed by a quote and a
		// closing bracket must be the last argument of a printed call.
		Assert.Contains(GameSettings.AndroidShareLink + "\")", log.ToString());
		Assert.Contains("startActivity", log.ToString());

		Run("click GameoverPanel OnLeaderboard");
		Assert.True(Social.localUser.authenticated);
		// The score of 1 left by Lose's single hop is reported, and the leaderboard appears on the
		// very next printed line.
		Assert.Contains("Report score 1 to " + GameSettings.leaderboardid + "\nShow leaderboard", log.ToString());

		Run("click GameoverPanel OnRate");
		Assert.Contains("Open URL: " + GameSettings.AndroidRateLink, log.ToString());

		bool quit = false;
		Action onQuit = () => quit = true;
		// The handler is removed again afterwards because the event is static and would otherwise
		// outlive this test.
		Application.quitting += onQuit;
		Run("escape");
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void TheStoreBuysAndSelectsACharacterForTheNextRun() {
		CharactersProvider.CharacterInfo second = CharactersProvider.Characters()[1];
		Lose();
		PlayerPrefs.SetInt("Coins", second.coinsPrice);
		Run("click GameoverPanel OnChangeCharacter");
		Assert.Null(GameObject.Find("GameoverPanel"));
		// The store opens on the free first character, and the wallet holds exactly the second
		// character's price.
		Assert.Equal(new[] { CharactersProvider.Characters()[0].displayName, "UNLOCKED", "SELECT", second.coinsPrice.ToString() }, StoreTexts());

		// Exactly enough coins buy it.
		Run("click ShopMenu OnNextCharacter", "click ShopMenu OnBuyCharacter");
		Assert.Equal(new[] { second.displayName, "UNLOCKED", "SELECT", "0" }, StoreTexts());
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));

		Run("click ShopMenu OnBuyCharacter");
		Assert.Null(GameObject.Find("ShopMenu"));
		Assert.NotNull(GameObject.Find("GameoverPanel"));
		Run("click GameManager OnRetry");
		Assert.Equal(second.prefabName + "(Clone)", Hero.gameObject.name);

		// The unlock and the choice are kept in PlayerPrefs for a new start of the game.
		Player.Load();
		Lose();
		Run("click GameoverPanel OnChangeCharacter");
		Assert.Equal(new[] { second.displayName, "UNLOCKED", "SELECT", "0" }, StoreTexts());
	}

	[Fact]
	public void TheStoreWrapsBothWaysTakesNothingWhenCoinsAreShortAndGoesBack() {
		CharactersProvider.CharacterInfo[] characters = CharactersProvider.Characters();
		Lose();
		PlayerPrefs.SetInt("Coins", characters[2].coinsPrice - 1);
		// Going back from the first character wraps to the last one, and going forward from the
		// last wraps to the first.
		Run("click GameoverPanel OnChangeCharacter", "click ShopMenu OnPrevCharacter");
		Assert.Equal(characters[2].displayName, Text("CharacterName"));
		Run("click ShopMenu OnNextCharacter");
		Assert.Equal(characters[0].displayName, Text("CharacterName"));

		Run("click ShopMenu OnPrevCharacter", "click ShopMenu OnBuyCharacter");
		Assert.Equal(new[] { characters[2].displayName, characters[2].coinsPrice.ToString(), "UNLOCK" }, StoreTexts()[..3]);
		Assert.Equal(characters[2].coinsPrice - 1, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(Color.green, GameObject.Find("AddCoins").GetComponent<Button>().image.color);

		Run("escape");
		Assert.Null(GameObject.Find("ShopMenu"));
		Assert.NotNull(GameObject.Find("GameoverPanel"));
		Run("click GameoverPanel OnChangeCharacter", "click ShopMenu OnBack");
		Assert.Null(GameObject.Find("ShopMenu"));
	}

	[Fact]
	public void TheMenuStackShowsTheMenuUnderOnPopAndIgnoresAnEmptyStack() {
		// A new instance is used rather than instance(), so the game's shared menu stack is left
		// untouched.
		MenuNavigation menus = new MenuNavigation();
		GameObject under = new GameObject("Under"), over = new GameObject("Over");
		menus.PushMenu(under);
		menus.PushMenu(over);
		Assert.False(under.activeSelf);
		menus.PopMenu();
		Assert.True(under.activeSelf);
		Assert.False(over.activeSelf);
		// The second of these pops finds the stack empty and changes nothing.
		menus.PopMenu();
		menus.PopMenu();
		Assert.False(under.activeSelf);
	}

	static string[] StoreTexts() {
		return new[] { Text("CharacterName"), Text("Price"), Text("BuyTitle"), Text("Wallet") };
	}
}
