/*
 * Runs one Facebook SDK session for the login screen and fills UserAccount with the player's
 * picture, name and friends before calling LogInController.OnRegisterSuccess. Start or
 * RequestLogIn calls FB.Init, and OnInitComplete logs in only when a request is pending. A
 * successful login chains OnLogInComplete, ProfilePhotoCallback, ProfileNameCallback and
 * FetchFriendListCallBack, and then requests one picture per friend; friendPicCount detects when
 * the last picture reply has arrived. Logout clears the friend data, logs out of the SDK and tells
 * the backend over AMF after a short delay. The class also serves single picture fetches, invites
 * and gift requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AMF;
using Facebook.Unity;

public class FbHelper : MonoBehaviour
{
    bool loginOnSceneLoad;
    public LogInController EventReceiver;
    /// <summary>
    /// Pending-login flag: RequestLogIn ignores repeat calls while it is set, OnInitComplete logs
    /// in only when it is set, and OnLogInComplete and checkLogOut clear it.
    /// </summary>
    bool isLogInRequested;
    /// <summary>
    /// Set once initialization succeeds; Start returns early when it is already true.
    /// </summary>
    bool isReadyToLogIn;
    bool loggedIn;
    /// <summary>
    /// Counts finished friend-picture replies; registration completes when it equals the friend
    /// list's count.
    /// </summary>
    int friendPicCount;
    /// <summary>
    /// Static, so the token is kept even when a duplicate instance is destroyed.
    /// </summary>
    static AccessToken authToken = null;
    private static FbHelper _instance;
    string APP_LINK = "https://fb.me/YOUR_APP_LINK_ID";

    public bool logInOnSceneLoad
    {
        get { return loginOnSceneLoad; }
        set { loginOnSceneLoad = value; }
    }

    public static AccessToken FBAuthToken
    {
        get { return authToken; }
    }

    public bool ReadyToLogIn
    {
        get { return isReadyToLogIn; }
    }

    public bool isLoggedIn
    {
        get { return loggedIn; }
    }

    public static FbHelper GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // A second instance destroys its whole GameObject and returns before the flags below are
        // reset, so the surviving instance keeps its state.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        isLogInRequested = false;
        isReadyToLogIn = false;
        loggedIn = false;
        loginOnSceneLoad = false;
    }

    // Use this for initialization
    void Start()
    {
        if (isReadyToLogIn)
            return;

        if (EventReceiver == null)
        {
            EventReceiver = FindObjectOfType<LogInController>();
        }
        EventReceiver.LogInWait.text = "Initializing FB ...";

        // When the SDK is already initialized, the callback is called directly so both cases take
        // the same path.
        if (!FB.IsInitialized && !isReadyToLogIn)
            FB.Init(this.OnInitComplete, this.OnHideUnity);
        else
            OnInitComplete();
    }

    public void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.LogInWait.text = "Server Connecting ...";

            FB.ActivateApp();

            isReadyToLogIn = true;
            // Nothing more happens unless a login was requested, either by RequestLogIn before
            // init finished or by the retry in ProfilePhotoCallback.
            if (isLogInRequested)
            {
                // The SDK and the local flag must both report a login before the current token is
                // reused; otherwise a full login runs.
                if (!FB.IsLoggedIn || !loggedIn)
                    FB.LogInWithReadPermissions(getPermissionList(), this.OnLogInComplete);
                else
                {
                    authToken = AccessToken.CurrentAccessToken;
                    if (authToken == null)
                    {
                        FB.LogInWithReadPermissions(getPermissionList(), this.OnLogInComplete);
                    }
                    else
                    {
                        loggedIn = true;

                        // With a reused token the login dialog is skipped and the chain starts at
                        // the avatar fetch.
                        FB.API("me/picture?width=256&height=256", HttpMethod.GET, this.ProfilePhotoCallback);
                    }
                }
            }
        }
        else
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.LogInWait.text = "FB Init Failed !!!";
        }
    }

    List<string> getPermissionList()
    {
        List<string> perms = new List<string>();

        string param = GameData.GetInstance().gameBootConfig.fbook_perms;
        // Splits the comma-separated config value without trimming, so "a, b" gives "a" and " b",
        // and a trailing comma adds an empty entry.
        string[] words = param.Split(",".ToCharArray());
        foreach (string word in words)
        {
            perms.Add(word);
        }

        return perms;
    }

    void OnHideUnity(bool isGameShown)
    {

    }

    void OnLogInComplete(ILoginResult result)
    {
        // Success needs a non-empty raw result, no cancel and no error; anything else restores the
        // login buttons.
        if (!string.IsNullOrEmpty(result.RawResult)
            && result.Cancelled == false
            && string.IsNullOrEmpty(result.Error))
        {
            // The app-link fetch runs alongside the avatar fetch; neither waits for the other.
            FB.GetAppLink(this.OnAppLinkFetch);

            authToken = result.AccessToken;
            loggedIn = true;

            EventReceiver.LogInWait.text = "Fetching Avatar ...";
            // Shows the panel that holds the LogInWait text.
            EventReceiver.LogInWait.transform.parent.gameObject.SetActive(true);

            FB.API("me/picture?width=256&height=256", HttpMethod.GET, this.ProfilePhotoCallback);
        }
        else
        {
            // Restores both login choices and shows the join bonus so the player can pick again.
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.LogInWait.transform.parent.gameObject.SetActive(false);
            EventReceiver.FbBonusAmount.text = "" + GameData.GetInstance().gameBootConfig.fb_join_bonus;
            EventReceiver.FbLogin.enabled = true;
            EventReceiver.GuestLogin.enabled = true;
            EventReceiver.FbLogin.transform.parent.gameObject.SetActive(true);
            EventReceiver.GuestLogin.transform.parent.gameObject.SetActive(true);
        }

        // Cleared on both paths so RequestLogIn can start another attempt.
        isLogInRequested = false;
    }

    public void OnAppLinkFetch(IAppLinkResult result)
    {
        // APP_LINK changes only when the fetch has no error; an empty TargetUrl falls back to a
        // fixed store address.
        if (string.IsNullOrEmpty(result.Error))
        {
            if (!string.IsNullOrEmpty(result.TargetUrl))
                APP_LINK = result.TargetUrl;
            else
                APP_LINK = "https://play.google.com/store/apps/details?id=com.lantelio.teenpattidev";
        }
    }

    public void RequestLogIn()
    {
        if (isLogInRequested)
            return;

        isLogInRequested = true;

        // If not ready, the SDK is initialized first, and OnInitComplete then logs in because the
        // request flag is already set.
        if (FB.IsInitialized && isReadyToLogIn)
            FB.LogInWithReadPermissions(getPermissionList(), this.OnLogInComplete);
        else
            FB.Init(this.OnInitComplete, this.OnHideUnity);
    }

    public delegate void GenaralFbCallBack(object result);

    public void Logout(AMFHelper.response callBack)
    {
        // Does nothing unless the SDK is initialized and logged in; in that case callBack is never
        // called.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            UserAccount.GetInstance().excludeList.Clear();
            UserAccount.GetInstance().friendList.Clear();
            FB.LogOut();
            if (FindObjectOfType<MenuController>() != null)
            {
                FindObjectOfType<MenuController>().loadingScreen.SetMsg("Logging out ...", true);
            }
            StartCoroutine(checkLogOut(callBack));
        }
    }

    IEnumerator checkLogOut(AMFHelper.response callBack)
    {
        // For these 0.2 seconds isLoggedIn still reports true; the flags are reset only after the
        // wait.
        yield return new WaitForSeconds(0.2f);

        loggedIn = false;
        isLogInRequested = false;

        // The backend's reply is passed to callBack.
        AMFHelper.GetInstance().CallAMF("User.updUsrFbLogout", "[]", callBack);
    }
    bool checkLogin()
    {
        return FB.IsLoggedIn;
    }

    public AccessToken GetAuthToken()
    {
        return authToken;
    }

    void ProfilePhotoCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.LogInWait.text = "Fetching Pic Sucess...";

            Texture2D profilePic = result.Texture;

            // Pivot at the centre and one pixel per unit, so the sprite keeps the texture's pixel
            // size.
            UserAccount.GetInstance().profilePic = Sprite.Create(profilePic, new Rect(0, 0, profilePic.width, profilePic.height), new Vector2(0.5f, 0.5f), 1.0f);

            EventReceiver.LogInWait.text = "Fetching Name...";

            FB.API("me?fields=first_name,last_name", HttpMethod.GET, this.ProfileNameCallback);
        }
        else
        {
            // On failure the SDK is initialized again, and the request flag makes OnInitComplete
            // repeat the login path when it runs.
            FB.Init(this.OnInitComplete, this.OnHideUnity);
            isLogInRequested = true;
        }
    }

    void ProfileNameCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.LogInWait.text = "Fetching profile ...";

            IDictionary dict = result.ResultDictionary as IDictionary;

            // Cast with "as", so a missing or non-string field leaves the name null.
            UserAccount.GetInstance().firstName = dict["first_name"] as string;
            UserAccount.GetInstance().lastName = dict["last_name"] as string;

            // Asks for one page of at most 100 friends; no further pages are requested.
            string param = "/me/friends?fields=id,first_name,picture.width(128).height(128)&limit=100";

            FB.API(param, HttpMethod.GET, this.FetchFriendListCallBack);
        }
        else
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            // A failed name fetch still ends in OnRegisterSuccess, with the friend list left
            // unfilled.
            EventReceiver.OnRegisterSuccess(null, string.Empty);
        }
    }

    void FetchFriendListCallBack(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            IDictionary<string, object> dict = result.ResultDictionary;

            List<object> friends = (List<object>)dict["data"];

            // Friends are appended to friendList, which only Logout clears.
            foreach (object friend in friends)
            {
                Dictionary<string, object> data_dict = friend as Dictionary<string, object>;
                UserAccount._FRIEND_DATA fData = new UserAccount._FRIEND_DATA();

                fData.first_name = data_dict["first_name"] as string;
                fData.fb_id = (data_dict["id"] as string);

                UserAccount.GetInstance().friendList.Add(fData);
            }

            // Pictures are requested for every entry in friendList, including any already there
            // before this call.
            if (UserAccount.GetInstance().friendList.Count > 0)
            {
                friendPicCount = 0;
                for (int i = 0; i < UserAccount.GetInstance().friendList.Count; i++)
                {
                    GetFriendPicture(i);
                }
            }
            else
            {
                if (EventReceiver == null)
                {
                    EventReceiver = FindObjectOfType<LogInController>();
                }
                // With no friends there are no picture replies to count, so registration completes
                // here.
                EventReceiver.OnRegisterSuccess(null, string.Empty);
            }
        }
        else
        {
            if (EventReceiver == null)
            {
                EventReceiver = FindObjectOfType<LogInController>();
            }
            EventReceiver.OnRegisterSuccess(null, string.Empty);
        }
    }

    void GetFriendPicture(int index)
    {
        // The lambda captures index, so each reply updates its own entry whatever order the
        // replies arrive in.
        FB.API(UserAccount.GetInstance().friendList[index].fb_id + "/picture?width=256&height=256", HttpMethod.GET, (IGraphResult result) =>
        {

            UserAccount._FRIEND_DATA data = UserAccount.GetInstance().friendList[index];
            Texture2D profilePic = result.Texture;
            // A reply without a texture leaves displayPic unchanged but is still counted, so one
            // missing picture cannot stall registration.
            if (profilePic != null)
            {
                data.displayPic = Sprite.Create(profilePic, new Rect(0, 0, profilePic.width, profilePic.height), new Vector2(0.5f, 0.5f), 1.0f);
                data.displayPic.name = "fb_pic";
            }
            // The entry is read, changed and written back at the same index, so the list holds the
            // updated data even if _FRIEND_DATA is copied on read.
            UserAccount.GetInstance().friendList[index] = data;
            // Example: with three friends, whichever reply comes third brings the counter to 3 and
            // calls OnRegisterSuccess once.
            if (++friendPicCount == UserAccount.GetInstance().friendList.Count)
            {
                if (EventReceiver == null)
                {
                    EventReceiver = FindObjectOfType<LogInController>();
                }
                EventReceiver.OnRegisterSuccess(null, string.Empty);
            }
        }
        );
    }

    public void FetchProfilePic(string user_id, int sitId, RoomData.ProfilePicCallBack callback)
    {
        FB.API(user_id + "/picture?width=256&height=256", HttpMethod.GET, (IGraphResult result) =>
        {

            // The callback runs only when a texture arrives, so callers get no reply on failure.
            if (result.Texture != null)
            {
                Texture2D profilePic = result.Texture;

                Sprite profileSprite = Sprite.Create(profilePic, new Rect(0, 0, profilePic.width, profilePic.height), new Vector2(0.5f, 0.5f), 1.0f);

                callback(profileSprite,sitId);
            }
        }
        );
    }

    public bool Invite()
    {
        // Returns true once the request dialog is started, without waiting for its result; returns
        // false when not logged in.
        if (loggedIn)
        {
            FB.AppRequest("" + UserAccount.GetInstance().firstName + " invited you !", null, null, null, null, null, "Play 3Patti Loot !", (IAppRequestResult result) =>
            {
            });

            return true;
        }

        return false;
    }

    public void SendGiftFriends(List<string> friendList, GenaralFbCallBack resultFb)
    {
        // The gift request carries a fixed data payload, and resultFb is called only when the
        // result has no error.
        FB.AppRequest("" + UserAccount.GetInstance().firstName + " has sent you a gift !", friendList, null, null, null, "{\"gift_id\":2}", "Gift Alert !", (IAppRequestResult result) =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                resultFb(result.ResultDictionary);
            }
        });
    }
}
