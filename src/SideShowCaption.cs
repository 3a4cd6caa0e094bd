/*
 * Slides two caption images toward each other. ShowCaption puts Side at -LeftStart and Show at
 * RightStart. FixedUpdate then steps them until they reach OverlapRange and -OverlapRange.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideShowCaption : MonoBehaviour {

	public Image Side;
	public Image Show;
	public float OverlapRange;
	public float LeftStart;
	public float RightStart;
	public float TimeElapse;
	
    private float Left_Accr;
	private float Right_Accr;
	
	private bool isShowing;

	private void Awake()
	{
		// Each step covers its distance in about TimeElapse seconds. For example, LeftStart 300,
		// OverlapRange 20, step 0.02 and TimeElapse 0.5 give 12.8 per step, which is 25 steps.
		Left_Accr = (LeftStart + OverlapRange) * Time.fixedDeltaTime / TimeElapse;
		Right_Accr = (RightStart + OverlapRange) * Time.fixedDeltaTime / TimeElapse;

		isShowing = false;
		ShowCaption();
	}
    
    public void ShowCaption()
    {
        Vector3 v = Side.transform.localPosition;
        v.x = -LeftStart;
        Side.transform.localPosition = v;

        v = Show.transform.localPosition;
        v.x = RightStart;
        Show.transform.localPosition = v;

        isShowing = true;
    }

	private void FixedUpdate()
	{
		if (isShowing) {
			Vector3 v = Side.transform.localPosition;
			if (v.x < OverlapRange) {
				v.x += Left_Accr;
				Side.transform.localPosition = v;
			} else {
				v.x = OverlapRange;
				Side.transform.localPosition = v;
			}

			v = Show.transform.localPosition;
			if (v.x > -OverlapRange) {
				v.x -= Right_Accr;
				Show.transform.localPosition = v;
			} else {
				v.x = -OverlapRange;
				Show.transform.localPosition = v;
				// Only Show reaching its end stops the animation. Side is just clamped.
				isShowing = false;
			}
		}
	}
}
