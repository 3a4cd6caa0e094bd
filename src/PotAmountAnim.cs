/*
 * Fades out a pot amount label. Awake hooks the AtoB_Lerp on the same object, which must be
 * present. Once that move completes, FixedUpdate eases the alpha of the background, chip and text
 * toward EndOpacity and destroys the object when the alpha drops to 0.1 or below. That requires
 * EndOpacity below 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotAmountAnim : MonoBehaviour 
{
	public Image Bg;
	public Image Chip;
	public Text Amount;
	public float EndOpacity;
	public float LerpRef;

	/// <summary>
	/// Only x is read; both components carry the same alpha.
	/// </summary>
	private Vector2 opacity;
	private Vector2 opacityEnd;
	private bool isAnimating = false;

	void Awake()
	{
		isAnimating = false;
		opacityEnd = new Vector2(EndOpacity,EndOpacity);
		AtoB_Lerp lerp = gameObject.GetComponent<AtoB_Lerp>();
		lerp.AddCompleteListener(new System.Action<GameObject>(OnTransformComplete));
	}

	public void ShowStart(int amount)
	{
		opacity = Vector2.one;
		// ShowStart resets full opacity; amounts are formatted by StaticUtil with a "Cr" suffix.
		Amount.text = ""+StaticUtil.GetformatAmount(amount,"Cr",10000000,2);
	}
	
	public void ShowStart(string content)
	{
		opacity = Vector2.one;
		Amount.text = ""+content;
	}

	internal void OnTransformComplete(GameObject go)
	{
		isAnimating = true;
	}

	void FixedUpdate()
	{
		if(isAnimating)
		{
			// Each fixed step closes the fraction LerpRef of the remaining gap to EndOpacity.
			opacity = Vector2.Lerp(opacity,opacityEnd,LerpRef);

			Color tempCol = Bg.color;
			tempCol.a = opacity.x;
			Bg.color = tempCol;

			tempCol = Chip.color;
			tempCol.a = opacity.x;
			Chip.color = tempCol;

			tempCol = Amount.color;
			tempCol.a = opacity.x;
			Amount.color = tempCol;

			if(tempCol.a <= 0.1f)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
