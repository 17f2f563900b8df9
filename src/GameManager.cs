using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.UI;
using MiniJSON;

public class GameManager : MonoBehaviour
{
	private bool Shifting = false;
	public float GameTime = 0;
	public float shiftSpeed = -10f;
	public float PermanentShiftSpeed = -2f;
	/* if PermanentShiftSpeed == -2, ShiftAcceleration == -0.1, ShiftAccelerationTime == 5, then 
		at 5th second, shift speed become -2.1 / m, at 10th second, shift speed become -2.2 / m...
	 */
	public float ShiftAcceleration = -0.1f;
	public float ShiftAccelerationTime = 5f;

	public string RoadsPrefabs = "road1,road2";
	public string GroundsPrefabs = "ground1,ground2";
	private int[] ZoomLevels = new int[] {2, 4};
	private float ZoomTransitionTime = 1f;

	private Transform GroundControl;
	private int SpawnedParts = 0;
	private GameObject LastSpawnedObject = null;
	
	public GameObject IngamePanel;
	public GameObject GameoverPanel;

	public Text[] IngameScoreText;
	public Text[] IngameBestScore;
	public 	GameObject NewRecordText;

	private int earnedCoinsInSession = 0;

	private bool IsGameOver = false;

    private GameObject Hero = null;

	public void ShiftToZ(float z) {
		Shifting = true;
		_restoreHeroPosition = Hero.transform.position;
	}

	public void ShiftToPlayer() {
		ShiftToZ(Hero.transform.localPosition.z);
	}

	public GameObject rightStick;
	public GameObject leftStick;

	private Vector3 _restoreHeroPosition;

	private bool playerStartGame = false;

	private bool adBannerStarted = false;

	public Text[] earnedCoinsText;
	
	void Start() {
		rightStick = GameObject.Find("RightStick");
		leftStick = GameObject.Find("LeftStick");
		_Instance = this;
		string unityAdsId = "12345";
		TextAsset textAsset = (TextAsset) Resources.Load("Game-era.data.json");
		
		string platform = "editor";
		#if UNITY_ANDROID
		platform = "android";
		#endif
		
		Dictionary<string, object> dict = Json.Deserialize(textAsset.text) as Dictionary<string, object>;
		if (dict.ContainsKey(platform))  {
			dict = dict[platform] as Dictionary<string, object>;
			if (dict.ContainsKey("unityads_id")) {
				unityAdsId = (string) dict["unityads_id"];
			}
		}
		
		GameObject groundControlGO = new GameObject();
		groundControlGO.transform.parent = transform;
		GroundControl = groundControlGO.transform;
		groundControlGO.name = "GroundControl";

		Restart();
	}
	
	/// <summary>
	/// Each part starts at the previous part's collider max z so parts join end to end. defaultZ is
	/// used only for the first part. A prefab that fails to load spawns nothing and leaves the
	/// count unchanged. Hero must already exist.
	/// </summary>
	void SpawnPart(string prefabName, float defaultZ) {
		float zCoord = defaultZ;
		if (LastSpawnedObject != null) {
			zCoord = LastSpawnedObject.GetComponent<Collider>().bounds.max.z;
		}
		
		GameObject newObj = Resources.Load<GameObject>(prefabName);
		if (newObj) {
			newObj = Instantiate(newObj);
			newObj.transform.parent = GroundControl;
			newObj.transform.localPosition = new Vector3(0, 0, zCoord);

			LastSpawnedObject = newObj;
			
			// Setting road Number
			ObjectGenerator[] spawners = newObj.GetComponentsInChildren<ObjectGenerator>();
			HeroController hero = Hero.GetComponent<HeroController>();
			foreach (ObjectGenerator go in spawners) {
				go.roadsPassed = hero.score;
			}

			SpawnedParts++;
		}
	}
	
	void SpawnPart(string prefabName) {
		float defaultZ = -0.5f;
		SpawnPart(prefabName, defaultZ);
	}
	
	/// <summary>
	/// Random.Range on ints excludes the upper bound, so every listed name can be picked.
	/// </summary>
	string RandomElement(string ss) {
		string[] elements = ss.Split(new char[] {','});
		return elements[UnityEngine.Random.Range(0, elements.Length)].Trim();
	}
	
	/// <summary>
	/// Even counts give ground and odd counts give a road. After StartPart the count is 1, so the
	/// first random part is a road.
	/// </summary>
	void SpawnPart() {
		if (SpawnedParts == 0) {
			SpawnPart("StartPart", -10.5f);
		}

		if (SpawnedParts % 2 == 0) {
			SpawnPart(RandomElement(GroundsPrefabs));
		} else {
			SpawnPart(RandomElement(RoadsPrefabs));
		}
		
	}
	
	private static GameManager _Instance = null;
	
	public static GameManager Instance() {
		return _Instance;
	}


	private int deadcount = 0;
	
	void Restart() {
		rightStick.SetActive(true);
		leftStick.SetActive(true);

		RestoreLife rl = RestoreLife.Instance();

		if (rl != null) {
			rl.Restart();
		}

		ResetZoomToGame();
		TurnOnGameOverMusic(false);
		playerStartGame = false;
		GameTime = 0;
		earnedCoinsInSession = 0;
		updateCoinsCount();
        MenuNavigation.instance().PopMenu();
        MenuNavigation.instance().PushMenu(IngamePanel);
		if (Hero != null) {
            Destroy(Hero);
        }
		IsGameOver = false;

		CharactersProvider.CharacterInfo hci = CharactersProvider.ActiveCharacterInfo();

        Hero = Instantiate(Resources.Load<GameObject>(hci.prefabName));
		
		Hero.transform.parent = transform;
		Hero.AddComponent<AudioListener>();
		
		// Place hero on the ground
		float y = Hero.GetComponent<Collider>().bounds.extents.y - Hero.GetComponent<Collider>().bounds.center.y;
		Hero.transform.localPosition = new Vector3(7f, y, 0);
		
		// DestroyImmediate is needed here because a deferred Destroy would never lower childCount,
		// and this loop would not end.
		while (GroundControl.childCount > 0) {
			DestroyImmediate(GroundControl.GetChild(0).gameObject);
		}

		LastSpawnedObject = null;
		SpawnedParts = 0;
		SpawnPart();
		
		// The respawn marker comes from the freshly spawned start part, so this has to run after
		// SpawnPart.
		GameObject respawner = GameObject.FindGameObjectWithTag("Respawn");
		if (respawner != null) {
			Hero.transform.position = respawner.transform.position;
		}
		
		_restoreHeroPosition = Hero.transform.position;
		
		Destroy(respawner);
		
		// The view is filled until the last part passes this object's collider. This needs at
		// least one part to have loaded.
		while (LastSpawnedObject.GetComponent<Collider>().bounds.max.z
			< GetComponent<Collider>().bounds.max.z) {
			SpawnPart();
		}
		
		foreach (Text t in IngameScoreText) {
			t.text = "0";
		}

		int bestScore = PlayerPrefs.GetInt("best_score");
		
		foreach (Text t in IngameBestScore) {
			t.text = "Best: " + bestScore.ToString();
		}

		Ads.adsManager.HideBannerBot();
	}

	public void PlayerStartToPlay() {
		playerStartGame = true;
	}


	public void GameisOvered(bool state) {
		IsGameOver = state;
	}
	
	// Update is called once per frame
	public void Update () {
		
		LerpCameraZoom();
		
	
		Debug.DrawRay(_restoreHeroPosition, Vector3.up*10);
		if (!IsGameOver && playerStartGame) {
			GameTime += Time.deltaTime;

			// Acceleration steps once per ShiftAccelerationTime seconds of play. At GameTime 12
			// with a step of 5, floor(2.4) = 2 gives -0.2, so the factor becomes -2.2. A zero or
			// negative step time turns acceleration off.
			float acceleration = ShiftAccelerationTime > 0? 
				Mathf.Floor(GameTime / ShiftAccelerationTime) * ShiftAcceleration: 0f;
			float zcoord = -5;

		
			// Speed grows with the square of the hero's distance ahead of z = -5, so a hero
			// further forward is pushed back faster. At z = -3, diff = 4 and the speed is 4 * -2 =
			// -8 per second; anywhere at or behind z = -4 the factor is clamped to 1.
			float diff = Mathf.Pow(Hero.transform.localPosition.z - zcoord, 2) * Mathf.Sign(Hero.transform.localPosition.z - zcoord);
			if (diff < 0f) {
				diff = 0f;
			}
			float localStableSpeed = diff;
			if (localStableSpeed < 1) {
				localStableSpeed = 1;
			}
			localStableSpeed *= PermanentShiftSpeed + acceleration;

	
			// The hero, every ground part and the revive point move by the same amount, so they
			// stay in line with each other.
			float LocalShiftSpeed = (Shifting? shiftSpeed : localStableSpeed) * Time.deltaTime;
			Hero.transform.localPosition +=	new Vector3(0, 0, LocalShiftSpeed);
	
			_restoreHeroPosition.z += LocalShiftSpeed;
			
			for (int i = 0; i < GroundControl.childCount; i++) {
				Transform go = GroundControl.GetChild(i);
				go.localPosition += new Vector3(0, 0, LocalShiftSpeed);
			}
			// A shift started by ShiftToZ ends once the hero is at or behind local z = 0.
			if (Hero.transform.localPosition.z <= 0) {
				Shifting = false;
			}
			
			// Destroy takes effect after the frame, so childCount does not change during this
			// loop.
			for (int i = 0; i < GroundControl.childCount; i++) {
				GameObject go = GroundControl.GetChild(i).gameObject;
				if (go.GetComponent<Collider>().bounds.max.z < gameObject.GetComponent<Collider>().bounds.min.z) {
					Destroy(go);
				}
			}
		}

		// This runs even after game over and adds at most 3 parts per frame, so a long gap fills
		// over several frames.
		int spawnedThisFrame = 0;
		while (LastSpawnedObject.GetComponent<Collider>().bounds.max.z
			< GetComponent<Collider>().bounds.max.z && spawnedThisFrame < 3) {
			spawnedThisFrame++;
			SpawnPart();
		}
        
	}

	void TurnOnGameOverMusic(bool turnOn) {
		GameObject cameraGo = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraGo != null) {
		
			GameObject go = cameraGo.transform.FindChild("GameOverTrack").gameObject;
			if (go != null) {
				go.SetActive(turnOn);

				AudioSource source = go.GetComponent<AudioSource>();
				source.time = 0;
				if (turnOn) {
					source.Play();
				} else {
					
					source.Stop();
				}
				
			}
		}
	}
	
	public void OnGameover() {
		Ads.adsManager.ShowBannerBot();
        rightStick.SetActive(false);
        leftStick.SetActive(false);
		TurnOnGameOverMusic(true);

		// deadcount is not reset by Restart, so the interstitial comes on every 5th death across
		// retries, and only when AdRemoved is 0.
		deadcount++;
		bool adShow = PlayerPrefs.GetInt("AdRemoved", 0) == 0;
		if (deadcount % 5 == 0 && adShow) {
			if (Ads.adsManager.IsIntersitialReady()) {
				Ads.adsManager.ShowInter();
			} else {
				Debug.Log("No ad for this time");
			}
		}

		IsGameOver = true;

		int bestScore = PlayerPrefs.GetInt("best_score");
		int currentScore = Hero.GetComponent<HeroController>().score;
		
		// The record banner shows only for a strictly higher score.
		NewRecordText.SetActive(currentScore > bestScore);

		bestScore = bestScore > currentScore? bestScore : currentScore;

		PlayerPrefs.SetInt("LastScore", Hero.GetComponent<HeroController>().score);
        MenuNavigation.instance().PushMenu(GameoverPanel);


		ResetZoomToMenu();

		int Coins = PlayerPrefs.GetInt("Coins", 0) + earnedCoinsInSession;
		PlayerPrefs.SetInt("Coins", Coins);
		GameoverPanel.GetComponent<GameOverMenu>().EarnedCoins(earnedCoinsInSession, Coins);

		foreach (Text t in IngameBestScore) {
			t.text = "BEST: " + bestScore.ToString();
		}
        PlayerPrefs.SetInt("best_score", bestScore);

        if (Social.localUser.authenticated) {
            Social.ReportScore(currentScore, GameSettings.leaderboardid, report_success => {
            });
        }

        PlayerPrefs.Save();
    }
    
    public void UpdateScore(int score) {
        foreach (Text t in IngameScoreText) {
            t.text = "SCORE: " + score.ToString();
        }
    }
    
    public void OnRetry () {
		IngamePanel.SetActive(true);
		GameoverPanel.SetActive(false);
        Restart();
    }
    
    public void OnPickupCoin () {
        earnedCoinsInSession++;
        updateCoinsCount();
    }

	void updateCoinsCount() {
		foreach (Text t in earnedCoinsText) {
			t.text = earnedCoinsInSession.ToString() + " C";
		}
	}

	Camera MainCamera() {
		return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}
	
	public void OnChangeZoom() {
		if (IsGameOver) {
			return;
		}
		int level = PlayerPrefs.GetInt("ZoomLevel", 0);
		ZoomStartLevel = ZoomLevels[level];
		// Cycles through ZoomLevels, so with two levels the order is 0, 1, 0. Adding the length
		// keeps the result non-negative.
		level = (level + 1 + ZoomLevels.GetLength(0)) % (ZoomLevels.GetLength(0));
		PlayerPrefs.SetInt("ZoomLevel", level);
		PlayerPrefs.Save();

		// ZoomLerpTime runs from 1 down to 0 over ZoomTransitionTime seconds. Lerp(target, start,
		// 1) is the start size.
		ZoomLerpTime = 1;
		Camera cam = MainCamera();
		if (cam != null) {
			ZoomStartLevel = cam.orthographicSize;
		}
		ZoomTargetLevel = ZoomLevels[level];
	}
	
	void ResetZoomToMenu() {
		ZoomLerpTime = 0;
		Camera cam = MainCamera();
		if (cam != null) {
			cam.orthographicSize = 2.15f;
		}
	}
	
	void ResetZoomToGame() {
		ZoomLerpTime = 0;
		int level = PlayerPrefs.GetInt("ZoomLevel", 0);
		Camera cam = MainCamera();
		if (cam != null) {
			cam.orthographicSize = ZoomLevels[level];
		}
	}
	
	float ZoomStartLevel;
	float ZoomTargetLevel;
	float ZoomLerpTime;
	
	
	void LerpCameraZoom() {
		if (ZoomLerpTime > 0) {
			float ZoomLevel = Mathf.Lerp(ZoomTargetLevel, ZoomStartLevel, ZoomLerpTime);
			ZoomLerpTime -= Time.deltaTime / ZoomTransitionTime;
			
			if (ZoomLerpTime <= 0) {
				ZoomLerpTime = 0f;
				ZoomLevel = ZoomTargetLevel;
			}
			
			Camera camera = MainCamera();
			if (camera != null) {
				camera.orthographicSize = ZoomLevel;
			}
			
		}
	}

	public void PerformRevive() {
		if (Hero != null) {
			Hero.GetComponent<HeroController>().PerformRevive();

			// The hero keeps its z and the ground moves back by the gap instead, so the saved spot
			// ends up under the hero.
			float diff = _restoreHeroPosition.z - Hero.transform.position.z;
			Hero.transform.position = new Vector3(_restoreHeroPosition.x, _restoreHeroPosition.y, Hero.transform.position.z);
			_restoreHeroPosition = Hero.transform.position;
			Hero.GetComponent<Rigidbody>().velocity = Vector3.zero;

			for (int i = 0; i < GroundControl.childCount; i++) {
				Transform go = GroundControl.GetChild(i);
				go.localPosition -= new Vector3(0, 0, diff);
			}

            rightStick.SetActive(true);
            leftStick.SetActive(true);

			Ads.adsManager.HideBannerBot();
		}
	}
	
	public void PerformGameover() {
		if (Hero != null) Hero.GetComponent<HeroController>().PerformGameover();
	}

}
