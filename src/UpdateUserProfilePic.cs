/*
 * Puts the account's profile picture on this object at start. A SpriteRenderer gets a
 * circle-masked copy scaled so its smaller side matches the smaller side of the sprite it
 * replaces. An Image gets the unmasked picture with its aspect preserved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateUserProfilePic : MonoBehaviour {

	void Start () {
		SpriteRenderer spRenderer = gameObject.transform.GetComponent<SpriteRenderer> ();
		Image picImage = gameObject.transform.GetComponent<Image> ();
		if (spRenderer != null) {
			Vector3 scale = spRenderer.transform.localScale;
			Vector2 parentsize = spRenderer.sprite.rect.size;
			if(parentsize.x < parentsize.y){
				// Target side is the smaller sprite dimension times its scale; e.g. a 100x80
				// sprite at scale 2 gives 160, so a 400x300 picture is scaled by 160/300.
				parentsize.y = parentsize.x = parentsize.x * scale.x;
			}else{
				parentsize.x = parentsize.y = parentsize.y * scale.y;
			}
			Sprite userPic = GetCircularMaskedSprite(UserAccount.GetInstance().profilePic);
			Vector2 userPicSize = userPic.rect.size;
			float step = (userPicSize.x < userPicSize.y)? (parentsize.x/userPicSize.x) : (parentsize.y/userPicSize.y);
			scale.Set(step, step, 1.0f);
			spRenderer.sprite = userPic;
			spRenderer.transform.localScale = scale;
		}
		if (picImage != null) {
			Sprite userPic = UserAccount.GetInstance().profilePic;
			picImage.preserveAspect = true;
			picImage.sprite = userPic;
		}
	}

	Sprite GetCircularMaskedSprite(Sprite sprite){
		Texture2D tex = new Texture2D (sprite.texture.width,sprite.texture.height);
		int width = tex.width;
		int height = tex.height;
		// Copies the pixels through a PNG round trip into a new texture, so the masking below
		// edits only this copy.
		tex.LoadImage (sprite.texture.EncodeToPNG (), false);
		tex.Apply ();
		Vector2 centerOfCircle = new Vector2 (width / 2f, height / 2f);
		float radius = ((width < height) ? width : height) / 2f;
		Color knockOutColor = new Color(1f,1f,1f,0f);
		for(int y = 0; y < height; y++)
		{
			for(int x = 0; x < width; x++)
			{
				// Pixels outside the circle inscribed in the smaller dimension become transparent.
				if(Vector2.Distance(centerOfCircle, new Vector2(x, y)) > radius)
				{
					tex.SetPixel (x,y,knockOutColor);
				}
			}
		}
		// Uploads without mipmaps and drops the CPU copy, so this texture cannot be read or edited
		// afterwards.
		tex.Apply (false,true);
		return Sprite.Create (tex, new Rect (0,0,tex.width,tex.height), new Vector2 (0.5f, 0.5f), 1f);
	}
}
