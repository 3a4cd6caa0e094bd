/*
 * Runs a countdown ring for one turn. StartTimer sets the remaining time and callback, Update
 * drains both images each frame and tints the ring, and when time reaches zero the timer stops and
 * invokes the callback. An optional coroutine starts the looping clock sound once half the full
 * turn remains, and StopTimer empties the ring and silences the clock.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TimeManager : MonoBehaviour
{
    public Image targetImage;
    public Image overlapImage;
    
    private float timeSeconds;
    public bool ActiveNRunning { get { return isTimerRunning; } }
    private bool isTimerRunning;
    /// <summary>
    /// Length of a full turn; set to 1 in Awake and replaced on every StartTimer.
    /// </summary>
    private float fullTimerTime;

    private TimerEndCallBack currentCallBack;
    public delegate void TimerEndCallBack();
    
    void Awake()
    {
        targetImage.fillAmount = 0.0f;
		overlapImage.fillAmount = 0f;		 
		targetImage.color = GetColor(targetImage.fillAmount);
        timeSeconds = 0.0f;
        isTimerRunning = false;
        fullTimerTime = 1.0f;
        currentCallBack = null;
    }
    
    public void StartTimer(float time, TimerEndCallBack callBack , float overRiddenTime = -1f, bool playSoundHalfway = false)
    {
        // Cancels a pending half-way sound left from an earlier run.
        StopAllCoroutines();
        currentCallBack = callBack;
        timeSeconds = time;
        fullTimerTime = RoomData.GetInstance().fullTurnTime;

        if(overRiddenTime > 0f)
        {
            fullTimerTime = overRiddenTime;
        }

        if (playSoundHalfway)
        {
            // The sound starts when half the full turn remains, e.g. a full turn of 30 s with 20 s
            // left gives a 5 s delay; with under half left, it starts at once.
            float sTime = time - fullTimerTime / 2f;
            if(sTime < 0f)
            {
                sTime = 0f;
            }
			if (SFServerHelper.GetInstance ().isInFront) {
				StartCoroutine (PlaySoundAfterDelay (sTime));
			}            
        }
        // Equals time / fullTimerTime, e.g. 20 s of 30 s gives a fill of about 0.67.
        float progres = 1f - ((fullTimerTime - time) / fullTimerTime);

        targetImage.fillAmount = progres;
        overlapImage.fillAmount = progres;
        targetImage.color = GetColor(progres);

        isTimerRunning = true;
    }

    IEnumerator PlaySoundAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Skipped if the timer was stopped during the wait.
        if (isTimerRunning)
        {
            
            SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK); 
        }
        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isTimerRunning)
        {
            return;
        }

        timeSeconds -= Time.deltaTime;

        float prg = 1f - ((fullTimerTime - timeSeconds) / fullTimerTime);

        targetImage.fillAmount = prg;
        overlapImage.fillAmount = prg;
        targetImage.color = GetColor(prg);
        
        if (timeSeconds <= 0f)
        {
            // Stopped before the callback so the callback can start a new timer without it being
            // cleared afterwards.
            StopTimer();
            if (currentCallBack != null)
                currentCallBack();
        }
    }

    //It will basically stop the timer on this sit manager
    public void StopTimer()
    {
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK);
        targetImage.fillAmount = 0.0f;
        overlapImage.fillAmount = 0f;
        targetImage.color = GetColor(targetImage.fillAmount);
        isTimerRunning = false;
    }

    //This will return the task bar progress colour from red to green.
    Color GetColor(float fillAmount)
    {
        // Goes from red to yellow up to 0.4, stays solid yellow from 0.4 to 0.6, and goes from
        // yellow to green above that; e.g. 0.2 gives green 0.5 with red 1, and 0.8 gives red 0.5
        // with green 1.
        float g, r;
        float factor = 2.5f;
        if (fillAmount <= 0.4f)
        {
            g = fillAmount*factor;
            r = 1f;
        }
        else if (fillAmount > 0.6f)
        {
            g = 1f;
            r = (1-fillAmount)*factor;
        }
        else
        {
            g = 1f;
            r = 1f;
        }
        return new Color(r, g, 0f, 1f);
    }
}
