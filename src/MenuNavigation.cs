using UnityEngine;
using System.Collections.Generic;

public class MenuNavigation
{
	private static MenuNavigation _Instance = null;

	private Stack<GameObject> menus = new Stack<GameObject>();

	public static MenuNavigation instance() {
		if (_Instance == null) {
			_Instance = new MenuNavigation();
		}
		return _Instance;
	}

	// The menu on top is hidden and the new one shown.
	public void PushMenu(GameObject menu) {
		if (menus.Count > 0) {
			menus.Peek().SetActive(false);
		}
		menus.Push(menu);
		menu.SetActive(true);
	}

	// The menu on top is hidden and the one under it shown again. An empty stack is left as it is.
	public void PopMenu() {
		if (menus.Count == 0) {
			return;
		}
		menus.Pop().SetActive(false);
		if (menus.Count > 0) {
			menus.Peek().SetActive(true);
		}
	}

	public static bool IsAdRemoved() {
		return PlayerPrefs.GetInt("AdRemoved", 0) != 0;
	}
}
