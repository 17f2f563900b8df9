using UnityEngine;
using System.Collections;
using UnityEngine.UI;
#if UNITY_IOS
using UnityEngine.SocialPlatforms;
#endif

public class GameOverMenu : MonoBehaviour
{
		public GameObject RemoveAdsButton;
		public Text[] CollectedCoins;
		public Text[] TotalCoins;
		// hide game over button when coin collected to display right pop
		// level / score info, else coin earned info
		public Button[] HideOnCountButtons;
		private int _collectedCoins;
		private int _newTotalCoins;
		public GameObject LeaderboardButton;
		public GameObject shopMenu;
		private float ChangeCharactersScale = 1f;

		public void EarnedCoins (int collectedCoinsAmmount, int newTotalCoins)
		{
			_collectedCoins = collectedCoinsAmmount;
			_newTotalCoins = newTotalCoins;

			//hide buttons while earned coins are being counted
			Vector3 smallScale = new Vector3 (0.1f, 0.1f, 0.1f);
			Vector3 normalScale = Vector3.one;
			foreach (Button btn in HideOnCountButtons) {
				btn.transform.localScale = (collectedCoinsAmmount > 0) ? smallScale : normalScale;
				btn.gameObject.SetActive (collectedCoinsAmmount == 0);
			}

			//show final coin values right away if no coins earned
			if (collectedCoinsAmmount == 0) {
				foreach (Text lbl in CollectedCoins) {
					lbl.text = "0";
				}
				foreach (Text lbl in TotalCoins) {
					lbl.text = string.Empty + newTotalCoins.ToString ();
				}
			}
		}

	
		void OnEnable ()
		{
			#if UNITY_ANDROID
			RemoveAdsButton.SetActive (!MenuNavigation.IsAdRemoved ());
			#endif

		}

		IEnumerator ShowCoins (int earned, int newtotal)
		{
			int earnedA = earned;
			int earnedB = 0;
			int totalA = newtotal - earned;
			int totalB = newtotal;
			float t = 0.0f;

			string totalPrefix = string.Empty;
			string collectedPrefix = string.Empty;

			while (t < 1.0f) {
				t += Time.deltaTime;
				
				int anEarned = (int)Mathf.Floor (earnedA * (1 - t) + earnedB * t);
				int atotal = (int)Mathf.Ceil (totalA * (1 - t) + totalB * t);
				
				if (atotal > totalB) {
					atotal = totalB;
				}
				if (anEarned < 0) {
					anEarned = 0;
				}
				foreach (Text lbl in CollectedCoins) {
					lbl.text = collectedPrefix + anEarned.ToString ();
				}
				foreach (Text lbl in TotalCoins) {
					lbl.text = totalPrefix + atotal.ToString ();
				}
				yield return new WaitForEndOfFrame ();
			}

			foreach (Text lbl in CollectedCoins) {
				lbl.text = collectedPrefix + earnedB.ToString ();
			}
			foreach (Text lbl in TotalCoins) {
				lbl.text = totalPrefix + totalB.ToString ();
			}

			yield return new WaitForSeconds (0.5f);

			Vector3 initialScale = new Vector3 (0.1f, 0.1f, 0.1f);
			Vector3 finalScale = Vector3.one;

			int i = 0;
			foreach (Button btn in HideOnCountButtons) {
				btn.transform.localScale = initialScale;
				btn.gameObject.SetActive (true);
				iTween.ScaleTo (btn.gameObject, iTween.Hash ("scale", finalScale, "isLocal", true, "time", 0.3f, "delay", i * 0.1f));
	
				i++;
			}
		}

		public void Update ()
		{
		
			if (_collectedCoins > 0) {
				StartCoroutine (ShowCoins (_collectedCoins, _newTotalCoins));
				_collectedCoins = 0;
			}


			if (Input.GetKey (KeyCode.Escape)) {
				Application.Quit ();
			}

		}

		public void OnChangeCharacter ()
		{

			MenuNavigation.instance ().PushMenu (shopMenu);

		}

	
		public void onShare ()
		{
			Debug.Log ("Try to share");
			
			#if UNITY_IOS
			Application.OpenURL(GameSettings.iOSShareLink);
			#endif

			#if UNITY_ANDROID
			
			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");		
			intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Crossy Ninja");
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), "#CrossyNinja Play this fun game!\nIt's called " + GameSettings.ApplicationName + " and can be downloaded from the Google Play store.\n" + GameSettings.AndroidShareLink);
			AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.Call ("startActivity", intentObject);
			#endif
		}
	
		public void OnLeaderboard ()
		{
			#if UNITY_ANDROID

			if (!Social.localUser.authenticated) {
				Social.localUser.Authenticate (success => {
					if (success) {
						int score = PlayerPrefs.GetInt ("LastScore", 0);
						Social.ReportScore (score, GameSettings.leaderboardid, report_success => {
							Social.ShowLeaderboardUI ();
						});
					} else {
						Debug.LogError ("Can't authentificate at google play games");
					}
				});
			} else {
				Social.ShowLeaderboardUI ();
			}
			#endif
			
		}
	
		public void OnRate ()
		{
			#if UNITY_ANDROID
			Application.OpenURL (GameSettings.AndroidRateLink);
			#endif
		}
}
