using UnityEngine;

// A radar blip: it lives a few seconds, then goes and has the radar check for blips left.
public class RadarPipka : MonoBehaviour {

	public float lifeTime = 3f;

	void Update () {
		lifeTime -= Time.deltaTime;
		if(lifeTime > 0)
			return;
		// Hidden first: Destroy waits for the frame's end, and FindObjectsOfType skips inactive objects.
		gameObject.SetActive(false);
		foreach(var r in FindObjectsOfType<SC_Radar>())
			r.CheckGhost();
		Destroy(gameObject);
	}
}
