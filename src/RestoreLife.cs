using UnityEngine;

// The "continue" button on the game-over panel: one revive a run.
public class RestoreLife : MonoBehaviour
{
	private static RestoreLife _Instance = null;

	public static RestoreLife Instance() {
		return _Instance;
	}

	void Awake() {
		_Instance = this;
	}

	public void Restart() {
		gameObject.SetActive(true);
	}

	public void OnRestoreLife() {
		gameObject.SetActive(false);
		MenuNavigation.instance().PopMenu();
		GameManager.Instance().PerformRevive();
	}
}
