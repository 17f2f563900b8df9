using UnityEngine;
using UnityEngine.UI;


public class CharacterStore : MonoBehaviour {

	public GameObject _playerStage;


	/// <summary>
	/// Position in _charactersInfos of the character on stage. OnEnable sets it to the active
	/// character's position, and next/prev wrap it around the array.
	/// </summary>
	private int activeCharacterIndex = 0;
	private CharactersProvider.CharacterInfo[] _charactersInfos;

	public Text[] _charNameTitle;
	public Text[] _charPrice;
	public Text[] _buttonTitle;
	public Text[] _walletCount;

	public Button[] _buttonAddCoins;

	private bool addFlashing = false;
	/// <summary>
	/// Phase left for the add-coins flash. OnBuyCharacter sets it to 6π and Update lowers it by 10
	/// per second, so the flash lasts about 1.9 seconds.
	/// </summary>
	private float flashingLeft = 0;

	public GameObject GameStage;

	public void UpdateCoins()
	{

		UpdateWallet ();
	}

	public void Awake()
	{

		_charactersInfos = CharactersProvider.Characters ();
		Ads.adsManager.HideBannerBot ();
	}

	public void OnBack()
	{

		MenuNavigation.instance().PopMenu();
	}

	public void Update () {
		// frontend for hardware back button
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnBack ();
			return;
		}

		if (flashingLeft > 0) {
			// The clamp at zero ends the flash. Buttons show green while the sine is negative, so
			// 6π of phase gives three green blinks. At 0 the sine is 0, which leaves them white.
			flashingLeft = Mathf.Max (0, flashingLeft - Time.deltaTime * 10);
			foreach(Button b in _buttonAddCoins)
			{
				b.image.color = Mathf.Sin (flashingLeft) < 0 ? Color.green : Color.white;
			}
		}
	}

	public void OnDisable()
	{
		if (GameStage != null)
		{
			// Closing the store shows GameStage again.
			GameStage.SetActive (true);
		}
	}

	public void OnEnable()
	{
		CharactersProvider.CharacterInfo activeCharacterInfo = CharactersProvider.ActiveCharacterInfo ();
		if (_charactersInfos == null)
		{
			_charactersInfos = CharactersProvider.Characters ();
		}

		activeCharacterIndex = 0;
		foreach(CharactersProvider.CharacterInfo aCharInfo in _charactersInfos)
		{
			// activeCharacterIndex counts the entries before the one whose uniqueId matches the
			// active character.
			if (aCharInfo.uniqueId.Equals(activeCharacterInfo.uniqueId))
			{
				break;
			}
			activeCharacterIndex ++;
		}

		setCharacterToStage (activeCharacterInfo);

		UpdateWallet ();
	}

	private void UpdateWallet()
	{
		int coins = PlayerPrefs.GetInt ("Coins", 0);
		string coinCount = "" + coins;
		foreach (Text t in _walletCount) {
			t.text = coinCount;
		}
	}

	private void setCharacterToStage(CharactersProvider.CharacterInfo info)
	{
		bool isUnlocked = CharactersProvider.IsCharacterUnlocked (info);

		// Unlocked characters show "UNLOCKED" instead of a price, and their button reads SELECT
		// rather than UNLOCK.
		string price = isUnlocked ? "UNLOCKED" : info.coinsPrice.ToString();

		foreach(Text t in _charNameTitle)
		{
			t.text = info.displayName;
		}

		foreach(Text t in _charPrice)
		{
			t.text = price;
		}

		foreach(Text t in _buttonTitle)
		{
			t.text = isUnlocked ? "SELECT" : "UNLOCK";
		}

		GameObject instance = (GameObject) Resources.Load (info.prefabName);
		instance = Instantiate (instance);
		// The stage copy is for display only, so its HeroController is switched off.
		instance.GetComponent<HeroController>().enabled = false;

		// Destroy is deferred to the end of the frame, so childCount stays the same while this
		// loop removes the previous model.
		for (int i = 0; i < _playerStage.transform.childCount; i++)
		{
			Destroy (_playerStage.transform.GetChild (i).gameObject);
		}

		instance.transform.parent = _playerStage.transform;
		// The local transform is reset so the new model sits at the stage's origin at unit scale.
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;
	}

	public void OnAddCoins()
	{
	}

	public void OnBuyCharacter()
	{

		// Acts on the character currently shown on stage.
		CharactersProvider.CharacterInfo characterInfo = _charactersInfos[activeCharacterIndex];

		if (CharactersProvider.IsCharacterUnlocked (characterInfo)) {
			CharactersProvider.MakeActiveCharacter (characterInfo);
			MenuNavigation.instance().PopMenu();
		} else {

			int money = PlayerPrefs.GetInt ("Coins", 0);
			// Example: with 500 coins and a price of 300, it saves 200, refreshes the wallet,
			// unlocks the character and redraws the stage so it shows SELECT.
			if (PlayerPrefs.GetInt ("Coins", 0) >= characterInfo.coinsPrice) {
				money = money - characterInfo.coinsPrice;
				PlayerPrefs.SetInt ("Coins", money);
				PlayerPrefs.Save ();
				UpdateWallet ();
				CharactersProvider.UnlockCharacter (characterInfo);

				setCharacterToStage(characterInfo);

			} else {
				// Too few coins: flash the add-coins buttons to point the player there.
				foreach(Button b in _buttonAddCoins)
				{
					b.image.color = Color.green;
				}
				flashingLeft = Mathf.PI * 6;
			}
		}
	}


	public void OnNextCharacter()
	{
		activeCharacterIndex ++;
		// With 4 characters, index 3 becomes 4 and then wraps to 0.
		activeCharacterIndex = activeCharacterIndex % _charactersInfos.Length;

		CharactersProvider.CharacterInfo characterInfo = _charactersInfos[activeCharacterIndex];
		setCharacterToStage (characterInfo);
	}

	public void OnPrevCharacter()
	{
		activeCharacterIndex --;
		// Adding the length first keeps the result non-negative, since C# % keeps the dividend's
		// sign. With 4 characters, 0 becomes -1 and then 3.
		activeCharacterIndex = (activeCharacterIndex + _charactersInfos.Length) % _charactersInfos.Length;

		CharactersProvider.CharacterInfo characterInfo = _charactersInfos[activeCharacterIndex];
		setCharacterToStage (characterInfo);
	}
}
