using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {

    public Canvas UiCanvas;
    public ParralaxController menuParralax;
    public SettingsPanelManager settingsManager;
    public StoreController storeControllerObject;
    public UnityEngine.UI.ScrollRect scrollView;
    public RectTransform scrollContent;
    public GameObject lobbyIcon_Classic;
    public GameObject lobbyIcon_Joker;
    public GameObject lobbyIcon_Johukum;
    public GameObject lobbyIcon_Blind;
    public GameObject lobbyIcon_Elite;
    public GameObject lobbyIcon_Private;
    public GameObject profilePF;
    public AddFrndPopupManager friendPopup;
    public GameObject addFrndButton;
    public LoadingPanelManager loadingScreen;
    public PrivateModeConfigPanel privatePanel;
    public EliteModePanel elitePanel;
	public GameObject ExitPopUp;
	public GameObject AddFrndBtn;

    public GameObject []allPopUpList;

    ProfileDisplayManager ProfileDisplay;

    public bool isUpScroll;
    public float autoScrollTime;

    float contentStartPosY;
    float contentFullHeight;
    int scrolItemCount;

    public static ProfileDataUpdater profileUpdater=null;

    // Use this for initialization
    void Start () {
        loadingScreen.gameObject.SetActive(false);
        scrolItemCount = 6;
        CreateRoomListDisplay(scrolItemCount, 600, 0f);
        SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOBBY,true);
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_DOOR_OPEN);
        profileUpdater = gameObject.GetComponent<ProfileDataUpdater>();
        ProfileDisplay = profilePF.GetComponent<ProfileDisplayManager>();
        if (!FbHelper.GetInstance().isLoggedIn)
        {
            AddFrndBtn.SetActive(false);
        }

        FTUEHelper.GetInstance().ShowPopUp(FTUEData.FTUE_STEPS.FTUE_FIRST, FTUEArrowManager.DIRECTION.UP, new Vector3(0, -230, 0));
	}

    void CreateRoomListDisplay(int count, float height, float gap)
    {
        Rect contentRect = scrollContent.rect;
        float contentHeight = contentRect.height;
        float contentFinalHeight = contentHeight + (count - 1) * (height + gap);
        Vector3 pos;
        if (isUpScroll)
        {
            pos = new Vector3(0, (count - 1) * (height + gap) / 2);
        }
        else
        {
            pos = new Vector3(0, -((count - 1) * (height + gap) / 2));
        }
        for (int i = 0; i < count; i++)
        {
            CreateRoom(i, pos);
            if (isUpScroll)
            {
                pos.y -= (height + gap);
            }
            else
            {
                pos.y += (height + gap);
            }
        }

        scrollContent.sizeDelta = new Vector2(1080, contentFinalHeight);

        Vector3 scrollContentStartPos;
        if (isUpScroll)
        {
            scrollContentStartPos = new Vector2(0, -(contentFinalHeight - contentHeight * 1.5f));
        }
        else
        {
            scrollContentStartPos = new Vector2(0, (contentFinalHeight - contentHeight * 1.5f));
        }

        scrollContent.localPosition = scrollContentStartPos;
        contentStartPosY = scrollContent.localPosition.y;
        contentFullHeight = contentFinalHeight - contentHeight;

        scrollView.vertical = false;

        AnalyticHelper.FireEvent("lobby_reached");


        StartCoroutine(PositionScrollRect());
    }

    IEnumerator PositionScrollRect()
    {
        float dist = scrollContent.rect.height - (scrollContent.rect.height - contentFullHeight);
        float speed = 0;
        float acclr = 2 * dist / (autoScrollTime * autoScrollTime);
        float time = 0;

        Vector3 curPos=scrollContent.localPosition;
        if (isUpScroll)
        {
            curPos.y += dist;
        }
        else
        {
            curPos.y -= dist;
        }
        scrollContent.localPosition = curPos;

        do
        {
            time += 0.008f;
            speed = acclr * time;
            if (autoScrollTime - time <= autoScrollTime * 0.5f && autoScrollTime - time > 0f)
            {
                float ratio = (autoScrollTime - time) / (autoScrollTime * 0.5f);
                speed *= ratio;
            }
            dist -= speed;
            if (isUpScroll)
            {
                curPos.y -= speed;
            }
            else
            {
                curPos.y += speed;
            }
            scrollContent.localPosition = curPos;

            yield return new WaitForSeconds(0.008f);
        } while (dist - speed > Screen.height * 0.5f);

        scrollView.vertical = true;

        yield return null;
    }

    void CreateRoom(int index,Vector3 pos)
    {
        GameData._GAME_TYPE type=LobbyData.GetInstance().GetLobbyItem(index).type;
        GameObject roomObject=null;

        switch (type)
        {
            case GameData._GAME_TYPE.CLASSIC:
                roomObject = Instantiate(lobbyIcon_Classic);
                break;
            case GameData._GAME_TYPE.JOKERS_CLUB:
                roomObject = Instantiate(lobbyIcon_Joker);
                break;
            case GameData._GAME_TYPE.JO_HUKUM:
                roomObject = Instantiate(lobbyIcon_Johukum);
                break;
            case GameData._GAME_TYPE.BLIND:
                roomObject = Instantiate(lobbyIcon_Blind);
                break;
            case GameData._GAME_TYPE.PRIVATE:
                roomObject = Instantiate(lobbyIcon_Private);
                break;
            case GameData._GAME_TYPE.ELITE:
                roomObject = Instantiate(lobbyIcon_Elite);
                break;
        }

        roomObject.transform.SetParent(scrollContent.transform);
        roomObject.transform.localPosition = pos;
        roomObject.transform.localScale = new Vector3(1, 1, 1);
        roomObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { OnLobbySelect(index); });

    }

    public void OnLobbySelect(int id)
    {
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        switch (LobbyData.GetInstance().GetLobbyItem(id).type)
        {
            case GameData._GAME_TYPE.CLASSIC:
                AnalyticHelper.FireEvent("classic_hall_lobby");
                LoadIngame(LobbyData.GetInstance().GetLobbyItem(id).type, id);
                break;
            case GameData._GAME_TYPE.BLIND:
                AnalyticHelper.FireEvent("blind_lobby");
                LoadIngame(LobbyData.GetInstance().GetLobbyItem(id).type, id);
                break;
            case GameData._GAME_TYPE.ELITE:
                AnalyticHelper.FireEvent("elite_room_lobby");
                elitePanel.gameObject.SetActive(true);
                break;
            case GameData._GAME_TYPE.JOKERS_CLUB:
                AnalyticHelper.FireEvent("joker_club_lobby");
                LoadIngame(LobbyData.GetInstance().GetLobbyItem(id).type, id);
                break;
            case GameData._GAME_TYPE.JO_HUKUM:
                AnalyticHelper.FireEvent("jo_hukum_lobby");
                return;
            case GameData._GAME_TYPE.PRIVATE:
                AnalyticHelper.FireEvent("private_room_lobby");
                privatePanel.gameObject.SetActive(true);
                break;
            default:
                return;
        }
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_TAP_BUTTON);

        SoundHelper.GetInstance().SetVolume(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOBBY, 0.3f);

    }


    public void LoadIngame(GameData._GAME_TYPE type,int itemID)
    {

        string device_type = "android";
        #if UNITY_EDITOR
        device_type = "android";
        #elif UNITY_ANDROID
		        device_type = "android";
        #elif UNITY_IOS
		        device_type = "ios";
        #elif UNITY_WP8
		        device_type = "windows_phone";
        #elif UNITY_METRO
		        device_type = "windows_pc";
        #endif

        Hashtable parameters = new Hashtable();
        LobbyData.GetInstance().LastActiveRoomName = LobbyData.GetInstance().GetLobbyItem(itemID).sfs_rm_name;
        parameters["room_name"] = LobbyData.GetInstance().GetLobbyItem(itemID).sfs_rm_name;
        parameters["device_type"] = device_type;
        parameters["game_level"] = GameData.GetInstance().userMetaData.level;
        parameters["chip_balence"] = GameData.GetInstance().userMetaData.chips;
        parameters["prev_room_id"] = -1;
        parameters["skip_room"] = GameData.GetInstance().curActiveRoomId;

        if (SFServerHelper.GetInstance().SendExtMsg("zae03", parameters, string.Empty))
        {
            loadingScreen.gameObject.SetActive(true);
            loadingScreen.SetMsg("Joining Game", false);
            GameData.GetInstance().CurGameType = type;
            StartCoroutine(LoadIngame());
        }
    }


    private IEnumerator LoadIngame()
    {
        while (!RoomData.GetInstance().isRoomReady)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOBBY, false);
        SceneManager.LoadSceneAsync("Ingame");
        yield return null;
    }

    public void OnProfileClick()
    {
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        AnalyticHelper.FireEvent("self_profile_lobby");
        profilePF.SetActive(true);
        ProfileDisplay.LoadProfileData(-1);
    }

    public void OnOptionButton()
    {
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        AnalyticHelper.FireEvent("setting_clicked_lobby");
        settingsManager.EnableSettings();
    }

    void OnRoomJoinedSuccessfully(object data,string transactionid)
    {
        SceneManager.LoadScene("Ingame");
    }

    public void OnAddCoinClick()
    {
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        AnalyticHelper.FireEvent("store_clicked_lobby");
        storeControllerObject.gameObject.SetActive(true);
    }

    public void OnAddFriendClick()
    {
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        if (friendPopup.isEffectAnimating)
            return;
        AnalyticHelper.FireEvent("gifts_button_lobby");
		friendPopup.gameObject.SetActive(true);
        friendPopup.OpenPopUp();
        addFrndButton.SetActive(false);
    }

    public void OnAddFriendClose()
    {
        if (friendPopup.isEffectAnimating)
            return;
        friendPopup.ClosePopUp();
        addFrndButton.SetActive(true);
    }
    // Update is called once per frame
    void Update () {
        float curPos = scrollContent.localPosition.y;
        float distAway = curPos - contentStartPosY;
        if (contentFullHeight == 0)
            contentFullHeight = 0.01f;
        float ratio = distAway / contentFullHeight;
        if (isUpScroll)
        {
            ratio = 1 - ratio;
        }
        menuParralax.UpdatePosition(ratio);


        if (Input.GetKeyUp(KeyCode.Escape))
        {
            List<GameObject> activePopUps = GetActivaPopUps();
            if (activePopUps.Count > 0)
            {
                GameObject focusGameObject = activePopUps[0];
                for (int i = 1; i < activePopUps.Count; i++)
                {
                    if (focusGameObject.transform.GetSiblingIndex() < activePopUps[i].transform.GetSiblingIndex())
                    {
                        focusGameObject = activePopUps[i];
                    }
                }

                PopupTransform popUpTransform = focusGameObject.GetComponent<PopupTransform>();

                if (popUpTransform == null )
                {
                    AddFrndPopupManager addFrndScript = focusGameObject.GetComponent<AddFrndPopupManager>();

                    if (addFrndScript == null)
                    {
                        focusGameObject.SetActive(false);
                    }
                    else
                    {
                        addFrndScript.ClosePopUp();
                        addFrndButton.SetActive(true);
                    }
                }
                else
                {
                    popUpTransform.OnClosePopUp();
                }
            }
            else
            {
                OpenExitDialog();
                
            }
        }
	}

    List<GameObject> GetActivaPopUps()
    {
        List<GameObject> activePopUps = new List<GameObject>();
        foreach(GameObject popUp in allPopUpList)
        {
            if(popUp.activeInHierarchy)
            {
                activePopUps.Add(popUp);
            }
        }

        return activePopUps;
    }

	public void OnAddFriendButton(){
        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        AnalyticHelper.FireEvent("invite_clicked_lobby");
        FbHelper.GetInstance().Invite();	
    }

	private void OpenExitDialog()
	{

        FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);
        ExitPopUp.SetActive(true);
	}

    public void OnAppQuit()
    {
        Application.Quit();
    }
}
