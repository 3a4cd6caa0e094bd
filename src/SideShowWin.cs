/*
 * Plays a one-shot win animation on three UI elements, then hides itself and runs a callback.
 * Awake starts the object inactive, so Update animates only after ShowWinEffect activates it and
 * sets the alpha, position and rotation starting values. The second element's slide decides when
 * the animation ends: once it is near its end point, state is cleared, the object is deactivated
 * and the callback runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideShowWin : MonoBehaviour {
    public Image EffectElement1;
    public RectTransform EffectElement2;
    public Image EffectElement3;
    public RectTransform efct_3_rectTrans;    

    private bool isShowingAnim;
    private bool efct_1_isOpacityIncrs;
    private Vector3 efct_2_startPos;
    private Vector3 efct_2_endPos;
    private bool efct_3_isOpacityIncrs;
    private System.Action callBack;

    void Awake()
    {
        isShowingAnim = false;
        efct_1_isOpacityIncrs = false;
        efct_2_startPos = Vector3.zero;
        efct_2_endPos = Vector3.zero;
        // The start and end points are opposite diagonal corners, (-135,-135) and (135,135), about
        // 382 units apart.
        float absX = 135f;
        efct_2_startPos.x = -absX;
        efct_2_startPos.y = -absX;
        efct_2_endPos.x = absX;
        efct_2_endPos.y = absX;
        efct_3_isOpacityIncrs = false;
        this.gameObject.SetActive(false);
    }

    public void ShowWinEffect(System.Action call_back)
    {
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_SS_WIN);
        // Stored so that Update can invoke it once the slide finishes.
        callBack = call_back;
        this.gameObject.SetActive(true);
        isShowingAnim = true;
        efct_1_isOpacityIncrs = true;
        efct_3_isOpacityIncrs = true;
        Color cnElement1 = EffectElement1.color;
        cnElement1.a = 0.0f;
        EffectElement1.color = cnElement1;
        
        EffectElement2.localPosition = efct_2_startPos;

        Color cnElement3 = EffectElement3.color;
        cnElement3.a = 0.0f;
        EffectElement3.color = cnElement3;

        Vector3 e3 = Vector3.zero;
        e3.z = 90.0f;
        efct_3_rectTrans.localEulerAngles = e3;
    }

	// Update is called once per frame
	void Update () {
        if(isShowingAnim == true)
        {
            //element 1
            Color cE_1 = EffectElement1.color;
            if(efct_1_isOpacityIncrs == true)
            {
                // Alpha rises by 0.08 each frame and hits the clamp after 13 frames (13 × 0.08 =
                // 1.04). It then falls at the same rate and stays at 0.
                cE_1.a += 0.08f;
                if (cE_1.a >= 1.0f)
                {
                    efct_1_isOpacityIncrs = false;
                    cE_1.a = 1.0f;
                }
            }
            else
            {
                cE_1.a -= 0.08f;
                if (cE_1.a <= 0.0f)
                    cE_1.a = 0.0f;
            }
            EffectElement1.color = cE_1;

            //element 2
            EffectElement2.localPosition = Vector3.Lerp(EffectElement2.localPosition, efct_2_endPos, 0.05f);

            //element 3
            Color cE_3 = EffectElement3.color;
            if (efct_3_isOpacityIncrs == true)
            {
                // Half the first element's rate, so this element reaches full alpha after 25
                // frames.
                cE_3.a += 0.04f;
                if (cE_3.a >= 1.0f)
                {
                    efct_3_isOpacityIncrs = false;
                    cE_3.a = 1.0f;
                }
            }
            else
            {
                cE_3.a -= 0.04f;
                if (cE_3.a <= 0.0f)
                    cE_3.a = 0.0f;
            }
            EffectElement3.color = cE_3;

            Vector3 rotE_3 = efct_3_rectTrans.localEulerAngles;
            // Starting from 90 degrees set in ShowWinEffect, this turns the element 2 degrees
            // clockwise each frame.
            rotE_3.z -= 2.0f;
            efct_3_rectTrans.localEulerAngles = rotE_3;

            // Lerp covers 5% of the remaining gap each frame and never lands exactly on the
            // target. The 5-unit threshold ends the slide after about 85 frames (382 × 0.95^85 ≈
            // 4.9).
            if (Vector3.Distance(EffectElement2.localPosition, efct_2_endPos) < 5.0f)
            {
                EffectElement2.localPosition = efct_2_startPos;
                isShowingAnim = false;
                // ResetStateForce overwrites the start position set just above with the end
                // position. ShowWinEffect moves the element back to the start before the next run.
                ResetStateForce();
                this.gameObject.SetActive(false);
                // All state is cleared before this call, so the callback can start a new
                // ShowWinEffect cleanly.
                callBack();
            }
        }
	}

    void ResetStateForce()
    {
        Color cE_1 = EffectElement1.color;
        cE_1.a = 0.0f;
        EffectElement1.color = cE_1;

        EffectElement2.localPosition = efct_2_endPos;

        Color cE_3 = EffectElement3.color;
        cE_3.a = 0.0f;
        EffectElement3.color = cE_3;
    }
}
