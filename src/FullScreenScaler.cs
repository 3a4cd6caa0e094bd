using UnityEngine;

public class FullScreenScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Needs a SpriteRenderer with a sprite. The x scale works out to screen aspect over sprite
		// aspect, so a 1920×1080 screen with a square sprite gives about 1.78.
		SpriteRenderer sr =this.gameObject.GetComponent<SpriteRenderer> ();
		
		// Get the localSize of the Sprite from its SpriteRenderer.
		
		Vector2 sprite_localSize = sr.sprite.bounds.size;
		
		// Calculate the scale factor the object should be.		
		float ratio = (float)Screen.height/sprite_localSize.y;
		
		// Get the new world height of the object using the ratio.
		float world_height = ratio * sprite_localSize.x;
		
		// Calculate the width in world coordinates using the ratio.
		
		float new_width		= (float)Screen.width/world_height;
		
		// Apply the scale factor
		
		transform.localScale = new Vector3(new_width,1.0f,1.0f);
		
	}
}
