/*
 * Builds a fixed pool of child particles once in Awake and reuses it on each Generate call. Each
 * call sends every particle from the local origin toward a random point in a square of half-width
 * range.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticlaSparcle : MonoBehaviour {

	public GameObject particle;
	public int SparcleCount;
	public float range;
	List<AtoB_Lerp> smallSparcles;

	void Awake(){
		smallSparcles = new List<AtoB_Lerp> ();
		// SparcleCount is read only here, so changing it after Awake does not resize the pool.
		for (int i = 0; i < SparcleCount; i++) {
			GameObject tempParticle = Instantiate (particle) as GameObject;
			tempParticle.transform.SetParent (this.transform);
			tempParticle.transform.localPosition = Vector3.zero;
			AtoB_Lerp tempLerp = tempParticle.transform.GetComponent<AtoB_Lerp>();
			smallSparcles.Add(tempLerp);
		}
	}

	public void Generate(){
		foreach (AtoB_Lerp sparcle in smallSparcles) {
			float xAxis = Random.Range(-range,range);
			float yAxis = Random.Range(-range,range);
			sparcle.Reset();
			sparcle.transform.localPosition = Vector3.zero;
			sparcle.endPos = new Vector3(xAxis,yAxis,0.0f);
			sparcle.destroyOnReach = false;
			sparcle.rotate = false;
			sparcle.fadeOut = true;
			sparcle.enabled = true;
		}
	}
}
