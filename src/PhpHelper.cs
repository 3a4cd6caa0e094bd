/*
 * Builds GET query strings from device and app details, sends them to two fixed server endpoints,
 * and hands the raw WWW response to a callback the caller supplies; it also downloads seat profile
 * images. One component instance is kept in a static field set in Awake, and GetInstance returns
 * it. ConnectToServer and LogInThroughPHP each assemble a URL and start the callPhp coroutine,
 * which waits for the request and then calls the callback whether or not it failed. FetchHttpPic
 * starts a coroutine that turns a downloaded texture into a sprite, stores it on the RoomData seat
 * and, when an IngameController exists, refreshes that player's picture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PhpHelper : MonoBehaviour
{
    private static PhpHelper _instance = null;


    private const string URL_BOOT = "http://cardgame-server.example/apps/game/code/bootup.php";
    private const string URL_LOGIN = "http://cardgame-server.example/apps/game/code/login.php";

    public Dictionary<string, object> urlDictionary;

    private void Awake()
    {
        // The first instance to wake keeps the static slot. Any later duplicate destroys its whole
        // GameObject and returns before it can overwrite _instance. Until some Awake has run,
        // GetInstance returns null.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            urlDictionary = new Dictionary<string, object>();
        }
        _instance = this;
    }


    public delegate void response(WWW wwwResponse);	//delegate to be call when response received

    public void ConnectToServer(response OnCompletion)
    {
        string device = "android";

        string build = Application.version;

        string deviceVersion = build;
        // The device id joins name, unique identifier and model, then strips spaces and the listed
        // punctuation; for example "My Phone" + "ab-12" + "G.1" becomes "MyPhoneab12G1".
        string deviceName = SystemInfo.deviceName + SystemInfo.deviceUniqueIdentifier + SystemInfo.deviceModel;
        deviceName = deviceName.Replace (" ", string.Empty).Replace ("@", string.Empty).Replace ("(", string.Empty).Replace (")", string.Empty)
            .Replace (".", string.Empty).Replace ("-", string.Empty).Replace ("_", string.Empty).Replace (">", string.Empty).Replace ("<", string.Empty)
            .Replace (",", string.Empty).Replace ("{", string.Empty).Replace ("}", string.Empty);

        string language = "EN";
        string screen_resolution = "1080";
        string url = URL_BOOT + "?&device=" + device + "&build=" + build + "&device_version=" + deviceVersion + "&lang=" + language + "&reso=" + screen_resolution + "&lang=" + language + "&reso=" + screen_resolution + "&device_id="+deviceName;
        // Removes any spaces still left anywhere in the URL, including any in the build version.
        url = url.Replace (" ", string.Empty);

        StartCoroutine(callPhp(url, OnCompletion));
    }


    /// <summary>
    /// Logs to server.
    /// </summary>
    public void LogInThroughPHP(response OnCompletion, bool isFacebookUser, string guest_name="", int guest_avtarId=0)
    {
        string device_type = SystemInfo.deviceType.ToString();
        string device_manu = SystemInfo.graphicsDeviceVendor;
        string device_model = SystemInfo.deviceModel;
        string device_osver = SystemInfo.operatingSystem;
        string device_name = SystemInfo.deviceName;
        string loginthrough = string.Empty;

        //Login Through
        if (isFacebookUser)
	        loginthrough = "fb";
	    else
	        loginthrough = "guest";

        string deviceName = SystemInfo.deviceName + SystemInfo.deviceUniqueIdentifier + SystemInfo.deviceModel;
        deviceName = deviceName.Replace (" ", string.Empty).Replace ("@", string.Empty).Replace ("(", string.Empty).Replace (")", string.Empty)
            .Replace (".", string.Empty).Replace ("-", string.Empty).Replace ("_", string.Empty).Replace (">", string.Empty).Replace ("<", string.Empty)
            .Replace (",", string.Empty).Replace ("{", string.Empty).Replace ("}", string.Empty);

        string android_id = SystemInfo.deviceUniqueIdentifier;
        string net_usr_id = SystemInfo.deviceUniqueIdentifier;
        string fbook_access_token = string.Empty;
        // Facebook users send the token's user id and token string. Guests send the stripped
        // device id as net_usr_id and leave the access token empty.
        if (isFacebookUser)
        {
            net_usr_id = FbHelper.FBAuthToken.UserId;
            fbook_access_token = FbHelper.FBAuthToken.TokenString;
        }
        else
        {
            net_usr_id = deviceName;
        }

        string imei = SystemInfo.deviceUniqueIdentifier;
        System.Net.NetworkInformation.NetworkInterface[] nis = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
        string MACADDRESS = string.Empty;
        // Takes the physical address of the first non-loopback interface. The Length check leaves
        // later interfaces unused once an address is set. If every interface is loopback, the
        // value stays empty.
        foreach (System.Net.NetworkInformation.NetworkInterface ni in nis)
        {
            if (MACADDRESS.Length == 0 && ni.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
            {
                MACADDRESS = ni.GetPhysicalAddress().ToString();
            }
        }

        string device = "android";

        string build = Application.version;
        string deviceVersion = build;
        string language = "EN";
        // Here the resolution is the current screen width in pixels, while ConnectToServer sends a
        // fixed value.
        string screen_resolution = "" + Screen.width;
        string url = URL_LOGIN + "?device_type=" + device_type + "&device_manu=" + device_manu
            + "&device_model=" + device_model + "&device_osver=" + device_osver
            + "&device_name=" + device_name + "&device=" + device + "&build=" + build + "&device_version=" 
            + deviceVersion + "&lang=" + language + "&reso=" + screen_resolution + 
                                                "&type=" + loginthrough + "&net_usr_id=" + net_usr_id + "&fbook_access_token=" + fbook_access_token +
                                                "&device_id=" + deviceName + "&android_id=" + android_id + "&mac=" + MACADDRESS + "&imei=" + imei;
        // Only guest logins add the avatar id and name. The name is the only value passed through
        // EscapeDataString, so its spaces become %20 and survive the space removal that follows.
        if (!isFacebookUser)
            url += "&guest_image=" + guest_avtarId + "&guest_name=" + System.Uri.EscapeDataString(guest_name);
		url = url.Replace (" ", string.Empty);
		StartCoroutine (callPhp(url, OnCompletion));
	}



	/// <summary>
	/// Calls the php. Sends the request to the server and passes the response on
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="OnCompletion">On Completion.</param>
	private IEnumerator callPhp(string url, response OnCompletion)
	{
		using WWW www = new WWW(url);

		yield return www;

		if (!String.IsNullOrEmpty (www.error)) 
		{
            Debug.Log ("ERROR:: "+ www.error);
		}
		OnCompletion (www);
	}



    public static PhpHelper GetInstance()
    {
        return _instance;
    }

    public void FetchHttpPic(string url, int sitId)
    {
        StartCoroutine(FetchWWWHttpPic(url, sitId));
    }

    IEnumerator FetchWWWHttpPic(string url, int sitId)
    {
        // The seat is looked up before the download starts. After the yield its ClientSitId
        // replaces sitId, so every later lookup and the picture update use that id.
        SitData sit = RoomData.GetInstance().GetSitData(sitId);
        using WWW www = new WWW(url);

        yield return www;
        sitId = sit.ClientSitId;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("ERROR:: " + www.error);
        }
        else
        {
            Texture2D pic = www.texture;
			// The sprite covers the whole texture and has a centred pivot.
			Sprite picture = Sprite.Create (pic, new Rect(0, 0, pic.width, pic.height),new Vector2(0.5f, 0.5f));
            RoomData.GetInstance().GetSitData(sitId).profilePic = picture;
            // The sprite is stored in RoomData even when no IngameController exists; only the
            // on-screen refresh is skipped.
            if (IngameController.GetInstance() != null)
            {
                IngameController.GetInstance().SetPlayerPicture(sitId, RoomData.GetInstance().GetSitData(sitId));
            }
        }

        yield return null;
    }

}
