/*
 * Leaves the session for a Facebook login: stops all sounds, clears any live game controller and
 * room data, ends the server connection, flags login to start on load, then loads the LogIn scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class FbLogInPop : MonoBehaviour
{
	public void OnFBButton()
	{
        SoundHelper.GetInstance().StopAllSound();
        if(IngameController.GetInstance() != null)
            IngameController.GetInstance().Purge();
        
        if (RoomData.GetInstance() != null)
            RoomData.GetInstance().PurgeData();
        SFServerHelper.GetInstance().EndConnection();
        FbHelper.GetInstance().logInOnSceneLoad = true;
        SceneManager.LoadScene("LogIn");
    }
}
