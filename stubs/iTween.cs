// Small replacement for the iTween animation library: only Hash and ScaleTo, which really scales the
// object to "scale" over "time" seconds after "delay" seconds.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float time, delay, elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.localScale;
		tween.to = (Vector3) args["scale"];
		tween.time = args.ContainsKey("time") ? (float) args["time"] : 1f;
		tween.delay = args.ContainsKey("delay") ? (float) args["delay"] : 0f;
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		float t = time > 0 ? (elapsed - delay) / time : 1f;
		transform.localScale = new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.z, to.z, t));
		if (t >= 1) {
			Destroy(this);
		}
	}
}
