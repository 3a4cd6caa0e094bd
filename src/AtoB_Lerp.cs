/*
 * Moves this object's local position toward endPos every frame, either by Lerp or by a fixed step
 * along x only, and can also spin it, scale it and fade its sprite or UI image. Once it is within
 * ReachOffset of endPos, it fires the single registered callback once per enable. It then destroys
 * the object or disables this component; when fadeOut is set, it first waits for alpha to reach
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AtoB_Lerp : MonoBehaviour {

	public Vector3 endPos;
	public SpriteRenderer curSprite;
	public Image curImage;
	public enum _MOVEMENT_TYPE{LERP, LEANIER};
	public _MOVEMENT_TYPE movementType;
	public bool destroyOnReach;
	public bool fadeOut;
	public bool rotate;
	public bool scaleChange;
	public Vector3 targetScale;
	/// <summary>
	/// In LERP mode this is the fraction of the remaining gap closed each frame, so 0.1 closes 10%.
	/// In LEANIER mode it is a distance added to x each frame.
	/// </summary>
	public float speed = 0.1f;
	/// <summary>
	/// Lerp shrinks the gap geometrically and never reaches zero, so this distance threshold is
	/// what ends the motion.
	/// </summary>
	public float ReachOffset = 2.0f;
	public float fadeOutSpeed = 0.05f;
	private Vector3 Axis_Z;
	private float rotateAmount;
	private System.Action<GameObject> CompleteCallBack;
	private bool isReached;

	void Awake(){
		Axis_Z = new Vector3 (0, 0, 1);
		// Each instance gets its own spin of -4 to 4 degrees per frame, used only when rotate is
		// set.
		rotateAmount = Random.Range (-4.0f, 4.0f);
	}

	public void Reset(){
		if (curSprite != null) {
			curSprite.color = Color.white;
		}
		if (curImage != null) {
			curImage.color = Color.white;
		}
	}

	void OnEnable(){
		// Clearing the flag lets the callback fire again after the component is re-enabled.
		isReached = false;
	}

	public void AddCompleteListener(System.Action<GameObject> func){
		// Replaces any earlier listener instead of adding to it.
		CompleteCallBack = func;
	}
		
	void Update () {
		switch (movementType) {
			case _MOVEMENT_TYPE.LERP:
				transform.localPosition = Vector3.Lerp (transform.localPosition, endPos, speed);
				if (scaleChange) {
					Vector3 temp = transform.localScale;
					temp = Vector3.Lerp (temp, targetScale, speed);
					temp.z = 1.0f;
					transform.localScale = temp;
				}
				break;
			case _MOVEMENT_TYPE.LEANIER:
				Vector3 curPos = transform.localPosition;
				// Only x moves here, but the reach test below uses full 3D distance, so y and z
				// must already lie within ReachOffset of endPos.
				if (curPos.x < endPos.x) {
					curPos.x += speed;
				} else {
					curPos.x -= speed;
				}
				transform.localPosition = curPos;
				break;
		}

		if (rotate) {
			transform.Rotate (Axis_Z, rotateAmount);
		}

		if (fadeOut) {
			if (curSprite != null) {
				Color temp = curSprite.color;
				temp.a -= fadeOutSpeed;
				curSprite.color = temp;
			}

			if (curImage != null) {
				Color temp = curImage.color;
				temp.a -= fadeOutSpeed;
				curImage.color = temp;
			}
		}

		if (Vector3.Distance (transform.localPosition, endPos) < ReachOffset) {

			// The reach branch runs on every frame until the object is gone, so isReached keeps
			// the callback to one call.
			if (CompleteCallBack != null && !isReached) {
				CompleteCallBack (gameObject);
			}
			isReached = true;

			if (destroyOnReach) {
				// With fadeOut, destruction waits for alpha to reach zero, and the sprite is
				// checked before the image. At fadeOutSpeed 0.05 from full alpha, that takes 20
				// frames.
				if (fadeOut) {
					if (curSprite != null) {
						if (curSprite.color.a <= 0) {
							Destroy(gameObject);
						}
					} else if (curImage != null) {
						if (curImage.color.a <= 0) {
							Destroy(gameObject);
						}
					} else {
						Destroy (gameObject);
					}
				} else {
					Destroy (gameObject);
				}
			} else if (fadeOut) {
                if (curSprite != null) {
                    if (curSprite.color.a <= 0) {
                        this.enabled = false;
                    }
                } else if (curImage != null) {
                    if (curImage.color.a <= 0) {
                        this.enabled = false;
                    }
                } else {
                    this.enabled = false;
                }
			} else {
				this.enabled = false;
			}
		}
	}
}
