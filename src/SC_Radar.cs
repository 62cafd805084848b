/*
 * Every half second, a 23% roll spawns a blip under the radar and shows the detected button.
 * CheckGhost hides the button again once no RadarPipka objects remain. Taking a photo sets the
 * ghost flag and loads the Game scene.
 */
using UnityEngine;
using System.Collections;

public class SC_Radar : MScene {

	public GameObject prefPipka;
	public Transform radar;
	public GameObject btnDetected;

	protected override void Awake(){
		base.Awake();
		// Hidden until the first blip spawns.
		btnDetected.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(PipkoGen());
	}

	IEnumerator PipkoGen () {
		print("gppipka!");
		while(true)
		{
			if(Random.value < 0.23f)
			{
				print("Yeah!!");
				var go = (GameObject) Instantiate(prefPipka);
				go.transform.SetParent(radar);
				// Places the blip within 220 units of the radar's local origin.
				go.transform.localPosition = Random.insideUnitCircle * 220f;
				var sc = Random.Range(0.5f,2f);
				go.transform.localScale = new Vector3(sc,sc,1);

				btnDetected.SetActive(true);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void CheckGhost () {
		if(GameObject.FindObjectsOfType<RadarPipka>().Length == 0)
			btnDetected.SetActive(false);
	}
	public override void OnBack_Click () {
		// Returns to the Start scene.
		Application.LoadLevel("Start");
	}
	public void TakePhoto_Click () {
		GameParameters.ghostDetected = true;
		SC_Loading.StartLoadingScene("Game");
	}
}
