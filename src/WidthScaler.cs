/*
 * Stretches the object along X so that a width sized for BaseResolution, scaled to the screen
 * height, spans the full screen width.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidthScaler : MonoBehaviour {

	public Vector2 BaseResolution;
	// Use this for initialization
	void Start () {
		SpriteRenderer baseSprite = gameObject.GetComponent<SpriteRenderer>();
		if(baseSprite != null){
			Vector2 baseSize = baseSprite.sprite.bounds.size;
			float step = (float)Screen.height/BaseResolution.y;
			float newBaseSize = step * baseSize.x;
			float delStep = (float)Screen.width/newBaseSize;
			transform.localScale = new Vector3(delStep, 1, 1);
		}else{
			// For a 1920x1080 base on a 2400x1080 screen, step is 1 and the new width is 1920, so
			// the X scale is multiplied by 1.25.
			float step = (float)Screen.height/BaseResolution.y;
			float newBaseSize = BaseResolution.x * step;
			float delStep = (float)Screen.width/newBaseSize;
			RectTransform rT = gameObject.GetComponent<RectTransform>();
			Vector3 delXof = rT.localScale;
			delXof.x *= delStep;
			rT.localScale = delXof;
		}
	}
}
