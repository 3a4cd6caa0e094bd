/*
 * Waits SplashTime seconds after Start and then loads the LogIn scene. Awake touches SoundHelper
 * so its instance exists early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoSplashController : MonoBehaviour {

    public GameObject LogoObject;
    public float LogoTime;
    public float SplashTime;

    void Awake()
    {
        SoundHelper.GetInstance();
        
        
    }

	void Start () {
        StartCoroutine(ShowSplash());
    }

    IEnumerator ShowSplash()
    {
        yield return new WaitForSeconds(SplashTime);
		SceneManager.LoadScene("LogIn");
    }
    
}
