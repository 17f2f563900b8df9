/*
 * Keeps a fixed list of three characters and stores the player's choices in PlayerPrefs. The
 * active character is saved as its index in that array under "ActiveCharacter", and each unlock as
 * a 1 under "Unlocked_" plus the id. A character priced 0 counts as unlocked without any stored
 * key.
 */
using UnityEngine;

public static class CharactersProvider
{
	public class CharacterInfo {
		public string uniqueId;
		public string displayName;
		public int coinsPrice;
		public string prefabName;
	}

	// The first character is free; the others are bought in the store with coins.
	private static CharacterInfo[] _characters = new CharacterInfo[] {
		new CharacterInfo { uniqueId = "hero1", displayName = "Runner", coinsPrice = 0, prefabName = "Hero1" },
		new CharacterInfo { uniqueId = "hero2", displayName = "Samurai", coinsPrice = 25, prefabName = "Hero2" },
		new CharacterInfo { uniqueId = "hero3", displayName = "Robot", coinsPrice = 50, prefabName = "Hero3" },
	};

	public static CharacterInfo[] Characters() {
		return _characters;
	}

	public static CharacterInfo ActiveCharacterInfo() {
		return _characters[PlayerPrefs.GetInt("ActiveCharacter", 0)];
	}

	public static bool IsCharacterUnlocked(CharacterInfo info) {
		return info.coinsPrice == 0 || PlayerPrefs.GetInt("Unlocked_" + info.uniqueId, 0) == 1;
	}

	public static void MakeActiveCharacter(CharacterInfo info) {
		// Only an entry of Characters() should be passed here, because IndexOf compares references
		// and gives -1 for any other object.
		PlayerPrefs.SetInt("ActiveCharacter", System.Array.IndexOf(_characters, info));
		PlayerPrefs.Save();
	}

	public static void UnlockCharacter(CharacterInfo info) {
		PlayerPrefs.SetInt("Unlocked_" + info.uniqueId, 1);
		PlayerPrefs.Save();
	}
}
