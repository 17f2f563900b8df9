using UnityEngine;

public class HeroController : MonoBehaviour
{
	public int score = 0;

	void Update() {
		GameManager gameManager = GameManager.Instance();

		// The scrolling has carried the hero behind the view: the run is lost.
		if (GetComponent<Collider>().bounds.max.z < gameManager.GetComponent<Collider>().bounds.min.z) {
			gameManager.PerformGameover();
			return;
		}

		// A tap hops one row forward, and the landing is the new revive spot.
		if (Input.GetMouseButtonDown(0)) {
			gameManager.PlayerStartToPlay();
			transform.localPosition += new Vector3(0, 0, 1);
			score++;
			gameManager.UpdateScore(score);
			gameManager.ShiftToPlayer();
		}
	}

	public void PerformGameover() {
		enabled = false;
		GameManager.Instance().OnGameover();
	}

	public void PerformRevive() {
		enabled = true;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		GameManager.Instance().GameisOvered(false);
	}
}
