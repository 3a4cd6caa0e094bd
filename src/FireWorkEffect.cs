/*
 * Loops a fireworks show: after a random delay a trail eases from a random x toward a random burst
 * point, then each AtoB_Lerp child of the burst is reset, given a random end point and color, and
 * on arrival triggers its ParticlaSparcle. isNextEffect keeps a single delay pending between
 * bursts.
 */
using UnityEngine;
using System.Collections;

public class FireWorkEffect : MonoBehaviour {

	public GameObject TrailEffect;
	public GameObject BurstEffect;
	private Vector3 startPos;
	private bool isShowingEffect;
	private bool isNextEffect;

	private Vector3 burstPos;

	private AtoB_Lerp[] BurstParticles;

	private Color[] MainParticleColors;

	// Use this for initialization
	void Start () {
		MainParticleColors = new Color[]{ Color.red, Color.yellow, Color.magenta };
		startPos = TrailEffect.transform.localPosition;
		burstPos = startPos;

		isShowingEffect = false;
		BurstParticles = BurstEffect.GetComponentsInChildren<AtoB_Lerp> ();

		StartCoroutine (SimulateEffect ());
	}

	IEnumerator SimulateEffect(){
		isNextEffect = true;
		// Total wait is 3 to 4.5 seconds.
		yield return new WaitForSeconds (1.5f + Random.Range (1.5f, 3.0f));
		IgniteFireCrackerRocket ();
	}

	void IgniteFireCrackerRocket(){
		startPos.x = Random.Range (-400.0f, 400.0f);
		burstPos.x = Random.Range (-250.0f, 400f);
		burstPos.y = Random.Range (200.0f, 800.0f);
		
		TrailEffect.transform.localPosition = startPos;
		isShowingEffect = true;
		isNextEffect = false;
		TrailEffect.SetActive (true);
		BurstEffect.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (isShowingEffect) {
			// Moves 20% of the remaining distance each frame, so it eases in and never exactly
			// arrives; hence the 20-unit threshold below.
			TrailEffect.transform.localPosition = Vector3.Lerp (TrailEffect.transform.localPosition, burstPos, 0.2f);

			if (Vector3.Distance (TrailEffect.transform.localPosition, burstPos) < 20.0f) {
				int colorLength = MainParticleColors.Length;
				foreach(AtoB_Lerp item in BurstParticles){
					Color tempColor = item.gameObject.GetComponent<SpriteRenderer> ().color;
					tempColor.a = 1.0f;
					item.gameObject.GetComponent<SpriteRenderer> ().color = tempColor;
					item.transform.localPosition = Vector3.zero;
					item.transform.localEulerAngles = Vector3.zero;
					item.endPos.x = Random.Range (-150.0f, 150.0f);
					item.endPos.y = Random.Range (-150.0f, 150.0f);
					item.AddCompleteListener (OnPartcleReach);
					// The int overload excludes the max, so the index is 0 to 2.
					int tempRandIndex = Random.Range (0, colorLength);
					item.curSprite.color = MainParticleColors [tempRandIndex];
					item.enabled = true;
				}

				TrailEffect.SetActive (false);
				BurstEffect.SetActive (true);
				// The burst appears where the trail stopped, within 20 units of burstPos.
				BurstEffect.transform.localPosition = TrailEffect.transform.localPosition;
				isShowingEffect = false;
			}
		} else {
			// isNextEffect stays true while a delay is pending, so this starts one coroutine per
			// completed burst rather than one per frame.
			if (!isNextEffect) {
				StartCoroutine (SimulateEffect ());
			}
		}
	}

	public void OnPartcleReach(GameObject particle){
		if (particle != null) {
			ParticlaSparcle curSp = particle.GetComponent<ParticlaSparcle> ();
			curSp.Generate ();
		}
	}
}
