using UnityEngine;
using UnityEngine.UI;

public class PotAmountAnim : MonoBehaviour 
{
	public Image Bg;
	public Image Chip;
	public Text Amount;
	public float EndOpacity;
	public float LerpRef;

	private Vector2 CCode;
	private Vector2 CCodeEnd;
	private bool isAnimating = false;

	void Awake()
	{
		isAnimating = false;
		CCodeEnd = new Vector2(EndOpacity,EndOpacity);
		AtoB_Lerp mlerf = (AtoB_Lerp)gameObject.GetComponent<AtoB_Lerp>();
		mlerf.AddCompleteListener(new System.Action<GameObject>(OnTransformComplete));
	}

	public void ShowStart(int amount)
	{
		CCode = Vector2.one;
		Amount.text = ""+StaticUtil.GetformatAmount(amount,"Cr",10000000,2);
	}
	
	public void ShowStart(string content)
	{
		CCode = Vector2.one;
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
			CCode = Vector2.Lerp(CCode,CCodeEnd,LerpRef);

			Color tempCol = Bg.color;
			tempCol.a = CCode.x;
			Bg.color = tempCol;

			tempCol = Chip.color;
			tempCol.a = CCode.x;
			Chip.color = tempCol;

			tempCol = Amount.color;
			tempCol.a = CCode.x;
			Amount.color = tempCol;

			if(tempCol.a <= 0.1f)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
