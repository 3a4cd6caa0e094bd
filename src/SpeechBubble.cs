/*
 * Shows a bubble that starts hidden, with its message capped at 50 characters. When SFServerHelper
 * reports isInFront, a coroutine hides it again after ShowTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SpeechBubble : MonoBehaviour
{
    public Text SpeechText;
    public float ShowTime = 3.0f;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void ShowSpeech(string msg)
    {
        // A 60-character message becomes its first 47 characters plus three dots, exactly 50.
        if(msg.Length > 50)
        {
            msg = msg.Substring(0, 47);
            msg += "...";
        }
        SpeechText.text = msg;
        gameObject.SetActive(true);

        StopAllCoroutines();
		if(SFServerHelper.GetInstance().isInFront)
        	StartCoroutine(ShowSpeechTime());
    }

    IEnumerator ShowSpeechTime()
    {
        yield return new WaitForSeconds(ShowTime);
        gameObject.SetActive(false);
        yield return null;
    }
}
