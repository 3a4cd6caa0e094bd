/*
 * Plays a win celebration in which two ring sprites scale up and fade, spike sprites grow, fade
 * and respawn at shifted angles, and star objects fly outward. StartEffect resets the sprites and
 * spawns a burst of twenty stars. It then either runs the ShowEffect coroutine or hides the object
 * when SFServerHelper reports isInFront as false. While the object is active and shouldParicleEmit
 * is set, FixedUpdate keeps spawning single stars, and the coroutine clears that flag once the
 * rings have faded before finally deactivating the object. Each star is a new GameObject whose
 * AtoB_Lerp is set to move to a random point, fade, rotate and destroy itself on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinAnimation : MonoBehaviour
{

    /// <summary>
    /// Ring1 fades twice as fast as Ring2 and scales toward RingScaleTarget four times faster, and
    /// Ring2's fade decides how long the main phase of ShowEffect lasts.
    /// </summary>
    public SpriteRenderer Ring1, Ring2;
    public SpriteRenderer[] Spikes;
    public Sprite StarBase;
    public List<Transform> starList;

    public Vector3 RingScaleTarget, SpikeScaleTarget;
    /// <summary>
    /// EffectTime divides the Lerp step in ShowEffect, so a larger value makes the rings and spikes
    /// approach their targets more slowly.
    /// </summary>
    public float EffectTime, StayTime;

    /// <summary>
    /// Bounds of the random distance of a star's end point from the origin, set along a polar
    /// angle.
    /// </summary>
    public float MinStarDist;
    public float MaxStarDist;

    bool shouldParicleEmit;
    float particalTimer;
    /// <summary>
    /// Running angle in degrees, shared by the initial burst and FixedUpdate so that consecutive
    /// stars keep stepping around the circle.
    /// </summary>
    float lastParticleAngle;

    bool isShowingAnim;


    /// <summary>
    /// ResetEffect also deactivates the object, so the effect stays hidden until StartEffect is
    /// called.
    /// </summary>
    private void Start()
    {
        ResetEffect();
        particalTimer = 0;
        lastParticleAngle = 0;
    }

    public void StartEffect()
    {
        // ResetEffect deactivates the object, so it has to be reactivated afterwards, and
        // StartCoroutine further down needs an active object.
        ResetEffect();
        this.gameObject.SetActive(true);
        for (int j = 0; j < 20; j++)
        {
            GameObject g = new GameObject("Star");
            SpriteRenderer r = g.AddComponent<SpriteRenderer>();
            AtoB_Lerp anim = g.AddComponent<AtoB_Lerp>();
            r.sprite = StarBase;
            anim.speed = 0.3f;

            // z stays 1 from Vector3.one, and only x and y are set from the angle and distance.
            Vector3 starEndPos = Vector3.one;
            // Integer Random.Range excludes its upper bound, so each star turns 30 to 179 degrees
            // from the previous one, and for example 350 + 40 wraps to 30.
            lastParticleAngle = (lastParticleAngle + UnityEngine.Random.Range(30, 180)) % 360;
            float starDist = UnityEngine.Random.Range(MinStarDist, MaxStarDist);
            starEndPos.x = starDist * Mathf.Cos(lastParticleAngle * Mathf.Deg2Rad);
            starEndPos.y = starDist * Mathf.Sin(lastParticleAngle * Mathf.Deg2Rad);
            anim.endPos = starEndPos;
            anim.destroyOnReach = true;
            anim.fadeOut = true;
            anim.rotate = true;
            anim.fadeOutSpeed = .01f;
            anim.curSprite = r;
            // Passing false for worldPositionStays keeps the local values, and parenting to the
            // parent leaves stars visible when this object is hidden.
            g.transform.SetParent(this.transform.parent, false);
            float scale = UnityEngine.Random.Range(0.3f, 1);
            Vector3 starScale = new Vector3(scale, scale, 1f);
            g.transform.localScale = starScale;
        }
        // When isInFront is false the burst stars have already been spawned, but the ring
        // animation is skipped and continuous emission is switched off.
        if (SFServerHelper.GetInstance().isInFront == true)
        {
            StartCoroutine(ShowEffect());
        }
        else
        {
            shouldParicleEmit = false;
            this.gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        // In FixedUpdate Time.deltaTime returns the fixed step, so with a 0.02 s step the timer
        // goes from 0.02 to 0 and a star spawns every second fixed step.
        if (this.gameObject.activeInHierarchy == true && shouldParicleEmit == true)
        {
            if (particalTimer <= 0)
            {
                GameObject g = new GameObject("Star");
                SpriteRenderer r = g.AddComponent<SpriteRenderer>();
                AtoB_Lerp anim = g.AddComponent<AtoB_Lerp>();
                r.sprite = StarBase;
                // Continuous stars move at speed 1, faster than the 0.3 used for the initial
                // burst.
                anim.speed = 1f;

                Vector3 starEndPos = Vector3.one;
                lastParticleAngle = (lastParticleAngle + UnityEngine.Random.Range(30, 180)) % 360;
                float starDist = UnityEngine.Random.Range(MinStarDist, MaxStarDist);
                starEndPos.x = starDist * Mathf.Cos(lastParticleAngle * Mathf.Deg2Rad);
                starEndPos.y = starDist * Mathf.Sin(lastParticleAngle * Mathf.Deg2Rad);
                anim.endPos = starEndPos;
                anim.destroyOnReach = true;
                anim.fadeOut = true;
                anim.rotate = true;
                anim.fadeOutSpeed = .01f;
                anim.curSprite = r;

                g.transform.SetParent(this.transform.parent, false);
                float scale = UnityEngine.Random.Range(0.3f, 1);
                Vector3 starScale = new Vector3(scale, scale, 1f);
                g.transform.localScale = starScale;

                particalTimer = 0.02f;
            }
            else
            {
                particalTimer -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Per-spike state lives in parallel lists indexed in Spikes order, so every list must hold
    /// exactly one entry per spike.
    /// </summary>
    IEnumerator ShowEffect()
    {
        Vector3 curRing1Scale = Ring1.transform.localScale;
        Vector3 curRing2Scale = Ring2.transform.localScale;
        List<Vector3> curSpikeScales = new List<Vector3>();
        List<Color> curColorSpikes = new List<Color>();
        List<bool> isDistReachList = new List<bool>();
        List<int> spikeRotationList = new List<int>();
        List<float> delayList = new List<float>();
        int index = 0;
        float delay = 0;
        int totalSpikes = Spikes.Length;
        foreach (var e in Spikes)
        {
            curSpikeScales.Add(e.transform.localScale);
            curColorSpikes.Add(Color.white);
            isDistReachList.Add(false);
            // Spikes are spread evenly using integer division plus jitter from -10 to 8, so with 8
            // spikes, spike 2 gets 90 plus jitter.
            spikeRotationList.Add(index * (360 / totalSpikes) + UnityEngine.Random.Range(-10, 9));
            delayList.Add(delay);
            e.transform.localEulerAngles = new Vector3(0, 0, spikeRotationList[index]);
            index++;
            // Each spike starts 0.1 to 0.3 s after the previous one, and the first starts at once.
            delay += UnityEngine.Random.Range(0.1f, .3f);
        }

        Color curColorRing1 = Color.white, curColorRing2 = Color.white;
        Vector3 spkieScaleTarget = SpikeScaleTarget;
        curColorRing1.a = 1;
        curColorRing2.a = 1;
        float SpikeScaleTarget2Speed = 0.005f;
        // Ring2 loses 0.01 alpha per pass, so this phase lasts about 100 passes, while Ring1
        // reaches zero after about 50 and keeps decreasing.
        while (curColorRing2.a > 0)
        {
            // Lerp moves a fraction of the remaining distance on each pass, so with a 0.02 s step
            // and EffectTime 1, Ring1 covers 8% and Ring2 2%.
            curRing1Scale = Vector3.Lerp(curRing1Scale, RingScaleTarget, Time.fixedDeltaTime / EffectTime * 4);
            curRing2Scale = Vector3.Lerp(curRing2Scale, RingScaleTarget, Time.fixedDeltaTime / EffectTime);
            Ring1.transform.localScale = curRing1Scale;
            Ring2.transform.localScale = curRing2Scale;
            curColorRing2.a -= 0.01f;
            Ring2.color = curColorRing2;
            curColorRing1.a -= 0.02f;
            Ring1.color = curColorRing1;
            int curSpkIndex = 0;
            foreach (SpriteRenderer e in Spikes)
            {
                if (delayList[curSpkIndex] <= 0)
                {
                    if (curColorSpikes[curSpkIndex].a >= 0.02f)
                    {
                        // A spike first eases toward the target until it is within 0.5, then grows
                        // linearly by 0.005 per pass. isDistReachList latches so the spike does
                        // not return to easing until it respawns.
                        if (isDistReachList[curSpkIndex] == false && (Vector3.Distance(curSpikeScales[curSpkIndex], spkieScaleTarget) > 0.5f))
                        {
                            curSpikeScales[curSpkIndex] = Vector3.Lerp(curSpikeScales[curSpkIndex], spkieScaleTarget, Time.fixedDeltaTime / EffectTime * 6);
                        }
                        else
                        {
                            Vector3 v = curSpikeScales[curSpkIndex];
                            v.x += SpikeScaleTarget2Speed;
                            v.y += SpikeScaleTarget2Speed;
                            curSpikeScales[curSpkIndex] = v;
                            isDistReachList[curSpkIndex] = true;
                        }

                        e.transform.localScale = curSpikeScales[curSpkIndex];
                        Color c = curColorSpikes[curSpkIndex];
                        // The colour is applied before the decrement, so the sprite shows the
                        // previous alpha, and fading from 1 by 0.02 takes about 50 passes.
                        e.color = c;
                        c.a -= 0.02f;
                        curColorSpikes[curSpkIndex] = c;
                        // A faded spike respawns only while Ring1 is still visible. It returns to
                        // alpha 1 and scale 0.3, and its rotation advances by half the even
                        // spacing, for example 180/8 = 22 degrees with 8 spikes.
                        if (curColorSpikes[curSpkIndex].a < 0.02 && curColorRing1.a >= 0.02f)
                        {
                            spikeRotationList[curSpkIndex] += 180 / totalSpikes;
                            c.a = 1;
                            e.color = c;
                            curColorSpikes[curSpkIndex] = c;
                            e.transform.localScale = new Vector3(.3f, .3f, 1);
                            curSpikeScales[curSpkIndex] = e.transform.localScale;

                            e.transform.localEulerAngles = new Vector3(0, 0, spikeRotationList[curSpkIndex]);
                            isDistReachList[curSpkIndex] = false;
                        }
                    }
                }
                else
                {
                    // The delay counts down only until the spike starts, and after that the branch
                    // above always runs.
                    delayList[curSpkIndex] -= Time.fixedDeltaTime;
                }
                curSpkIndex++;
            }

            // Each pass waits one fixed step's worth of seconds, and the alpha and scale steps are
            // per pass rather than per second.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        // The rings are gone, so star emission stops, and the loop below only lets the remaining
        // spikes finish fading without respawning.
        shouldParicleEmit = false;
        bool isDone = false;
        while (isDone == false)
        {
            int curSpkIndex = 0;
            // isDone stays true only if every spike's alpha is already below 0.02 on this pass.
            isDone = true;
            foreach (SpriteRenderer e in Spikes)
            {
                if (curColorSpikes[curSpkIndex].a >= 0.02f)
                {
                    if (isDistReachList[curSpkIndex] == false && (Vector3.Distance(curSpikeScales[curSpkIndex], spkieScaleTarget) > 0.5f))
                    {
                        curSpikeScales[curSpkIndex] = Vector3.Lerp(curSpikeScales[curSpkIndex], spkieScaleTarget, Time.fixedDeltaTime / EffectTime * 6);
                    }
                    else
                    {
                        Vector3 v = curSpikeScales[curSpkIndex];
                        v.x += SpikeScaleTarget2Speed;
                        v.y += SpikeScaleTarget2Speed;
                        curSpikeScales[curSpkIndex] = v;
                        isDistReachList[curSpkIndex] = true;
                    }

                    e.transform.localScale = curSpikeScales[curSpkIndex];
                    Color c = curColorSpikes[curSpkIndex];
                    e.color = c;
                    c.a -= 0.02f;
                    curColorSpikes[curSpkIndex] = c;
                    isDone = false;
                }
                curSpkIndex++;
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        // After StayTime the object hides itself and isShowingAnim is cleared.
        yield return new WaitForSeconds(StayTime);
        this.gameObject.SetActive(false);
        isShowingAnim = false;
        yield return null;
    }

    /// <summary>
    /// Restores the start scales, with Ring2 beginning smaller than Ring1, and re-arms emission
    /// before hiding the object, so callers that want the effect visible must reactivate it as
    /// StartEffect does.
    /// </summary>
    public void ResetEffect()
    {
        Ring1.transform.localScale = new Vector3(1, 1, 1);
        Ring2.transform.localScale = new Vector3(.6f, .6f, 1);
        foreach (var e in Spikes)
        {
            e.transform.localScale = new Vector3(.3f, .3f, 1);
        }
        shouldParicleEmit = true;
        isShowingAnim = true;
        this.gameObject.SetActive(false);
    }
}
