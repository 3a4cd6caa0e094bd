/*
 * Drives the login screen from server boot to loading the Menu scene. Start asks the PHP helper
 * for a boot config, and OnPhpBootResult stores it, records the device check's existing_user value
 * and starts the AMF service. Update polls every frame and reveals the Facebook and guest buttons
 * once the services are ready. OnRegisterSuccess, which a returning guest reaches directly, logs
 * in through PHP. Then a User.get call over AMF fills game state through SetGameState, store data
 * is fetched, and LoadMenu switches scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogInController : MonoBehaviour {
    
    public Button FbLogin;
    public Text FbBonusAmount;
    public Button GuestLogin;
    public LoadingPanelManager loadingPanel;

    public GuestLogInManager GuestLogInPanel;
    public Text LogInWait;

    /// <summary>
    /// Holds -1 until the boot config arrives, then device_check.existing_user. A value of 1 with a
    /// stored name lets a guest skip the name panel, and 1 without a name triggers an automatic
    /// Facebook login.
    /// </summary>
    int deviceStatus;

    void Awake()
    {
        // Update treats each button's enabled flag as an "already shown" marker, so both start
        // disabled so that each is revealed only once.
        FbLogin.enabled = false;
        GuestLogin.enabled = false;
        FbLogin.transform.parent.gameObject.SetActive(false);
        GuestLogin.transform.parent.gameObject.SetActive(false);
        GuestLogInPanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        loadingPanel.SetMsg("Connecting",false);
        deviceStatus = -1;
    }

    
	void Start () {
        // OnPhpBootResult fills gameBootConfig, which Update and the login handlers read
        // afterwards.
        PhpHelper.GetInstance().ConnectToServer(OnPhpBootResult);
        // Routes Facebook helper events to this controller.
        FbHelper.GetInstance().EventReceiver = this;
        LogInWait.text = "Initializing ...";
        LogInWait.transform.parent.gameObject.SetActive(true);
        SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOGIN,false);
	}
	
	// Update is called once per frame
	void Update () {
        // The else branch runs only when deviceStatus is 1 and the stored device name is null,
        // which is the case where OnAMFBootSuccess logs in with Facebook automatically and the
        // buttons stay hidden.
        if (deviceStatus != 1 || (GameData.GetInstance().gameBootConfig != null && GameData.GetInstance().gameBootConfig.device_check != null && GameData.GetInstance().gameBootConfig.device_check.name != null))
        {
            // The Facebook button is held back while a login on scene load is pending, since that
            // login starts by itself.
            if (AMFHelper.GetInstance().isAMFServiceActive && !FbLogin.enabled && !FbHelper.GetInstance().logInOnSceneLoad && FbHelper.GetInstance().ReadyToLogIn)
            {
                FbBonusAmount.text = "" + GameData.GetInstance().gameBootConfig.fb_join_bonus;
                FbLogin.enabled = true;
                FbLogin.transform.parent.gameObject.SetActive(true);
                LogInWait.transform.parent.gameObject.SetActive(false);
            }
            if (!GuestLogin.enabled && !FbHelper.GetInstance().logInOnSceneLoad)
            {
                if (AMFHelper.GetInstance().isAMFServiceActive)
                {
                    GuestLogin.enabled = true;
                    GuestLogin.transform.parent.gameObject.SetActive(true);
                }
            }
            if (FbLogin.enabled && GuestLogin.enabled && loadingPanel.gameObject.activeInHierarchy)
            {
                AnalyticHelper.FireEvent("splash_loaded");
                loadingPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (AMFHelper.GetInstance().isAMFServiceActive && FbHelper.GetInstance().ReadyToLogIn && loadingPanel.gameObject.activeInHierarchy)
            {
                loadingPanel.gameObject.SetActive(false);
                LogInWait.text = "Taking you to lobby ...";
                LogInWait.transform.parent.gameObject.SetActive(true);
            }
        }
	}

    /// <summary>
    /// Parses the response body into the boot config and reads device_check, so the reply must
    /// carry that section.
    /// </summary>
    public void OnPhpBootResult(WWW resObject)
    {
        GameData.GetInstance().gameBootConfig = GameConfigData.InitBootConfig(resObject.text);
        deviceStatus = GameData.GetInstance().gameBootConfig.device_check.existing_user;
		AMFHelper.GetInstance().InitializeAMF(GameData.GetInstance().gameBootConfig.amf_smartGate_url, OnAMFBootSuccess);
    }

    /// <summary>
    /// Starts a Facebook login without a button press when the helper asks for one on scene load,
    /// or when a known device has no stored name. Otherwise it waits for the user.
    /// </summary>
    void OnAMFBootSuccess(object res,string id)
    {
        if (FbHelper.GetInstance().logInOnSceneLoad)
        {
            OnFBLoginClicked();
        }
        else if (deviceStatus == 1 && GameData.GetInstance().gameBootConfig.device_check.name == null)
        {
            OnFBLoginClicked();
        }
    }

    /// <summary>
    /// Hides both buttons so no second login can be started while this one is in flight.
    /// </summary>
    public void OnFBLoginClicked()
    {
        AnalyticHelper.FireEvent("fb_loggin_clicked");
        FbLogin.transform.parent.gameObject.SetActive(false);
        GuestLogin.transform.parent.gameObject.SetActive(false);
        LogInWait.text = "Logging in with Facebook ...";
        LogInWait.transform.parent.gameObject.SetActive(true);
        FbHelper.GetInstance().RequestLogIn();
    }

    /// <summary>
    /// A known device with a stored name skips the guest panel. Its name and avatar come from the
    /// boot config, and the sprite path is built from the avatar id, so avatar 3 loads
    /// "LogIn/Profile_3".
    /// </summary>
    public void OnGuestLogInClicked()
    {
        if (deviceStatus == 1 && !string.IsNullOrEmpty(GameData.GetInstance().gameBootConfig.device_check.name))
        {
            UserAccount.GetInstance().firstName = GameData.GetInstance().gameBootConfig.device_check.name;
            UserAccount.GetInstance().avatarId = GameData.GetInstance().gameBootConfig.device_check.profile_pic;
            UserAccount.GetInstance().profilePic = Resources.Load<Sprite>("LogIn/Profile_" + UserAccount.GetInstance().avatarId);
            OnRegisterSuccess(null, "guest");
        }
        else
        {
            LogInWait.text = "Please Wait ...";
            GuestLogInPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The transaction id "guest" selects a PHP guest login with the first name and avatar id. Any
    /// other id passes true with an empty name and avatar 0.
    /// </summary>
    public void OnRegisterSuccess(object data,string transactionId)
    {
        LogInWait.text = "Connecting Server ...";
        LogInWait.transform.parent.gameObject.SetActive(true);
        if (transactionId.Equals("guest"))
        {
            PhpHelper.GetInstance().LogInThroughPHP(OnAMFInitComplete,false, UserAccount.GetInstance().firstName,UserAccount.GetInstance().avatarId);
        }
        else
        {
            PhpHelper.GetInstance().LogInThroughPHP(OnAMFInitComplete,true,"",0);
        }
        FbLogin.transform.parent.gameObject.SetActive(false);
        GuestLogin.transform.parent.gameObject.SetActive(false);
    }


    /// <summary>
    /// Stores the login config, and only after that requests User.get, whose reply continues the
    /// chain.
    /// </summary>
    public void OnAMFInitComplete(WWW wwwResponse)
    {
        GameData.GetInstance().gameLoginConfig = GameConfigData.InitLoginConfig(wwwResponse.text);
        LogInWait.text = "Loading Profile ...";
        AMFHelper.GetInstance().CallAMF("User.get", "[]", OnAMFLogInSuccess);
    }

    /// <summary>
    /// The reply's transaction id is used as the SetGameState key. The store fetch that follows
    /// ends in OnStoreDataFetchSuccess, which loads the menu.
    /// </summary>
    public void OnAMFLogInSuccess(object data,string transactionId)
    {
		Debug.Log("USER GET:: " + data);
        SetGameState(data, transactionId);
        LogInWait.text = "Fetching Purchase Info ...";
        IAPHelper.GetInstance().FetchStoreDataFromBackend(OnStoreDataFetchSuccess);
    }

    void OnUserGameStateReceive(object reply, string transID)
    {
        SetGameState(reply, transID);
        IAPHelper.GetInstance().FetchStoreDataFromBackend(OnStoreDataFetchSuccess);
    }

    public void OnStoreDataFetchSuccess(object reply, string id)
    {
        AMFHelper.GetInstance().ParseAMFObject(reply, IAPHelper.GetInstance().SetStoreInfo);
        IAPHelper.GetInstance().InitializePurchasing();
        LoadMenu();
    }
    /// <summary>
    /// Clears logInOnSceneLoad so that a later visit to this scene waits for a button again, and
    /// starts the SFS connection before the scene switch.
    /// </summary>
    void LoadMenu()
    {
        FbHelper.GetInstance().logInOnSceneLoad = false;
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOGIN, false);
        SFServerHelper.GetInstance().InitializeSFS();
        SceneManager.LoadScene("Menu");
    }

    void FetchUserGameStats()
    {
        AMFHelper.GetInstance().CallAMF("UserGameStats.get", "{\"friend_id\":" + GameData.GetInstance().gameLoginConfig.user_id + "}", OnUserGameStateReceive);
    }

    public void OnGiftDataFetchSuccess(object reply, string id)
    {
        if(reply.ToString()== "AMF.AMFObject")
        {
            AMFHelper.GetInstance().ParseAMFObject(reply, IAPHelper.GetInstance().SetStoreInfo);
        }
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Dispatches on the key. A value under an unknown key whose string contains "Object[]" or
    /// equals "AMF.AMFObject" is unpacked by the AMF helper with SetGameState as its callback, so
    /// nested containers are walked recursively until known keys are reached.
    /// </summary>
    public void SetGameState(object value,string key)
    {
        if (key.Equals("user_info"))
        {
            GameData.GetInstance().userMetaData.UpdateMeta(value);
            // The bonus and free spin timers both start from the local time at which this data is
            // received.
            GameData.GetInstance().userMetaData.bonus_startTime = System.DateTime.Now;
            GameData.GetInstance().userMetaData.free_spin_startTime = System.DateTime.Now;
        }else if (key.Equals("usr_game_stats"))
        {
            UserAccount.GetInstance().SetPlayerStat(value);
        }
        else if(key.Equals("level_range"))
        {
            GameData.GetInstance().updateLevelData(value);
        }
        else if (key.Equals("wheel_data"))
        {
            GameData.GetInstance().updateWheelData(value);
            // The chip win is the inner wheel value at the inner stop index times the outer wheel
            // value at the outer stop index. For example, inner 5 and outer 20 give 100.
            GameData.GetInstance().wheelData.chip_win_amount = GameData.GetInstance().wheelData.innner_wheel[GameData.GetInstance().wheelData.wheel_stop_pos_inner] * GameData.GetInstance().wheelData.outer_wheel[GameData.GetInstance().wheelData.wheel_stop_pos_outer];
        }
        else if (key.Equals("wheel_stop_pos"))
        {
            GameData.GetInstance().updateWheelResult(value);
        }
        else if(key.Equals("lobby_data"))
        {
            LobbyData.GetInstance().SetLobbyData(value);
        }
        else if(key.Equals("gifts_info"))
        {
            UserAccount.GetInstance().ParseGiftData(value);
             
        }
        else if(key.Equals("exclude_ids"))
        {
            UserAccount.GetInstance().ParseExcludeIds(value);
        }else if (value != null && value.ToString().Contains("Object[]"))
        {
            AMFHelper.GetInstance().ParseSystemObjectArray(value, SetGameState);
        }else if (value != null && value.ToString().Equals("AMF.AMFObject"))
        {
            AMFHelper.GetInstance().ParseAMFObject(value, SetGameState);
        }
    }

    /// <summary>
    /// The buttons stay hidden after a failure, because their enabled flags are already set and
    /// Update will not reveal them again.
    /// </summary>
    public void OnRegisterFail(object data,string transactionId)
    {
        FbLogin.transform.parent.gameObject.SetActive(false);
        GuestLogin.transform.parent.gameObject.SetActive(false);
        LogInWait.text = "Failed LogIn ...";
    }

    void OnRoomFetchSuccess(object data,string transactionId)
    {
        SceneManager.LoadScene("Menu");
    }


    
}
