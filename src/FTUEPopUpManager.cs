/*
 * Shows a tutorial message box with an arrow, sliding it from an off-screen parking spot to a
 * requested local position and back. SetContent fills the text, starts the arrow, then runs the
 * slide-in coroutine. HidePopup slides the box back below the view at a faster rate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FTUEPopUpManager : MonoBehaviour
{
    public FTUEArrowManager Arrow;
    public Text MsgText;

    private bool isActive;
    private Vector3 hidePos;

	// Use this for initialization
	void Awake ()
    {
        // Parked 2000 units below the parent's centre, which keeps the box out of view until
        // SetContent runs.
        hidePos = new Vector3(0, -2000, 0);
        this.transform.localPosition = hidePos;
	}
	
    public void SetContent(string msg, Vector3 popPos, FTUEArrowManager.DIRECTION dir)
    {
        MsgText.text = msg;
        Arrow.ActivateArrow(dir);
        StartCoroutine(ShowPopUp(popPos));
    }

    IEnumerator ShowPopUp(Vector3 targetPos)
    {
        // Each step closes 30% of the remaining gap, pausing one fixed timestep, and stops once
        // within 5 units so the final assignment can snap it exactly.
        while(Vector3.Distance(transform.localPosition, targetPos) >= 5)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.3f);
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        transform.localPosition = targetPos;
        yield return null;
    }

    public void HidePopup()
    {
        StartCoroutine(HidePopUp());
    }

    IEnumerator HidePopUp()
    {
        while (Vector3.Distance(transform.localPosition, hidePos) >= 5)
        {
            // Closing half the gap per step makes hiding quicker than showing.
            transform.localPosition = Vector3.Lerp(transform.localPosition, hidePos, 0.5f);
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        transform.localPosition = hidePos;
        yield return null;
    }
}
