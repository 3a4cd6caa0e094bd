/*
 * Animates an in-game drop-down menu and runs its actions. The menu starts hidden: Awake
 * deactivates the object and derives two accelerations from the configured distances and
 * durations. OpenMenu reactivates it and starts MenuPanelShow(true), which widens the top bar and
 * then slides the container down. OnCloseButton, OnStore and OnRule run the reverse, which slides
 * the panel up, narrows the bar and deactivates the object. The exit, switch-table and stand-up
 * actions stop sounds and update shared room and controller state, then either load another scene
 * or record the seat the user left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameMenuManager : MonoBehaviour {
	public RectTransform TopBar;
	public RectTransform MenuContainer;
    public StoreController storePanel;
	public float BarOpenTime;
	public float DropDownTime;

	public float barWidthHidden;
	public float barWidthFinal;
	private float menuPanelHidden;
	private float menuPanelFinal;
	private float barAcceleration;
	private float dropDownAcceleration;

	public GameObject RulePanel;

	/// <summary>
	/// Seat indices saved by OnStandup; both stay -1 from Awake until the user stands up.
	/// </summary>
	private int user_last_sit_index;
	private int user_last_sit_index_client;
	public int userLastSeat {
		get {
			return user_last_sit_index;
		}
	}
	public int userLastClientSeat {
		get {
			return user_last_sit_index_client;
		}
	}

	void Awake () {
		gameObject.SetActive(false);

		float totalDistance = barWidthFinal-barWidthHidden;
		// Solves d = a*t*t/2 for a; e.g. hidden width 100, final width 500 and BarOpenTime 0.5
		// give a = 2*400/0.25 = 3200, so BarOpenTime must be non-zero.
		barAcceleration = 2.0f * totalDistance / (BarOpenTime*BarOpenTime);

		Vector2 CurSize = TopBar.sizeDelta;
		CurSize.x = barWidthHidden;
		TopBar.sizeDelta = CurSize;

		Vector3 MenuPos = MenuContainer.localPosition;
		menuPanelFinal = MenuPos.y;
		// The hidden position sits one container height above the final one, so distance and
		// acceleration come out negative; final y 0 and height 600 give hidden y 600 and distance
		// -600.
		menuPanelHidden = menuPanelFinal + MenuContainer.sizeDelta.y;
		totalDistance = menuPanelFinal - menuPanelHidden;
		dropDownAcceleration = 2.0f * totalDistance / (DropDownTime*DropDownTime);

		user_last_sit_index = -1;
		user_last_sit_index_client = -1;
	}

	public void OpenMenu() {
		gameObject.SetActive(true);

		Vector2 CurSize = TopBar.sizeDelta;
		CurSize.x = barWidthHidden;
		TopBar.sizeDelta = CurSize;

		Vector3 MenuPos = MenuContainer.localPosition;
		MenuPos.y = menuPanelHidden;
		MenuContainer.localPosition = MenuPos;

		StartCoroutine(MenuPanelShow(true));
	}

	IEnumerator MenuPanelShow (bool show) {
		
		// Each step advances a step clock by BarOpenTime*0.001 (or DropDownTime*0.001), adds
		// acceleration times that clock to the width or y, and waits that interval, so increments
		// grow linearly; each loop overshoots and the value is then snapped to its target.
		if(show == true) {
			float elapsedTime = 0.0f;
			Vector2 CurSize = TopBar.sizeDelta;
			while(CurSize.x <= barWidthFinal) {
				elapsedTime += BarOpenTime * 0.001f;
				float speed = barAcceleration * elapsedTime;
				CurSize.x += speed;
				TopBar.sizeDelta = CurSize;
				yield return new WaitForSeconds(BarOpenTime * 0.001f);
			}
			CurSize.x = barWidthFinal;
			TopBar.sizeDelta = CurSize;

			elapsedTime = 0.0f;
			Vector3 CurMenuPos = MenuContainer.localPosition;
			while(CurMenuPos.y >= menuPanelFinal) {
				elapsedTime += DropDownTime * 0.001f;
				float speed = dropDownAcceleration * elapsedTime;
				// dropDownAcceleration is negative, so adding it moves the container down toward
				// menuPanelFinal, and subtracting it in the hide branch moves it back up.
				CurMenuPos.y += speed;
				MenuContainer.localPosition = CurMenuPos;
				yield return new WaitForSeconds(DropDownTime * 0.001f);
			}
			CurMenuPos.y = menuPanelFinal;
			MenuContainer.localPosition = CurMenuPos;
		}else {
			float elapsedTime = 0.0f;
			Vector3 CurMenuPos = MenuContainer.localPosition;
			while(CurMenuPos.y < menuPanelHidden) {
				elapsedTime += DropDownTime * 0.001f;
				float speed = dropDownAcceleration * elapsedTime;
				CurMenuPos.y -= speed;
				MenuContainer.localPosition = CurMenuPos;
				yield return new WaitForSeconds(DropDownTime * 0.001f);
			}
			CurMenuPos.y = menuPanelHidden;
			MenuContainer.localPosition = CurMenuPos;

			elapsedTime = 0.0f;
			Vector2 CurSize = TopBar.sizeDelta;
			while(CurSize.x > barWidthHidden) {
				elapsedTime += BarOpenTime * 0.001f;
				float speed = barAcceleration * elapsedTime;
				CurSize.x -= speed;
				TopBar.sizeDelta = CurSize;
				yield return new WaitForSeconds(BarOpenTime * 0.001f);
			}
			CurSize.x = barWidthHidden;
			TopBar.sizeDelta = CurSize;
			// Deactivation comes last because Unity stops coroutines on a deactivated object.
			gameObject.SetActive(false);
		}
		yield return null;
	}

	public void OnCloseButton () {
		StartCoroutine(MenuPanelShow(false));
	}

	//*********** Actions
	public void OnExitToLobby () {
		// ELITE and PRIVATE share the classic track; a game type not listed here stops no music.
		switch(GameData.GetInstance().CurGameType) {
		case GameData._GAME_TYPE.CLASSIC:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_CLASSIC,false);
			break;
		case GameData._GAME_TYPE.JO_HUKUM:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_JOHUKUM,false);
			break;
		case GameData._GAME_TYPE.JOKERS_CLUB:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_JOKAR,false);
			break;
		case GameData._GAME_TYPE.ELITE:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_CLASSIC,false);
			break;
		case GameData._GAME_TYPE.PRIVATE:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_CLASSIC,false);
			break;
		case GameData._GAME_TYPE.BLIND:
			SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_BLIND,false);
			break;
		}
		
		RoomData.GetInstance().UserLeaveTable(GameData.GetInstance().userMetaData.id,false);
		RoomData.GetInstance().isUserStandUp = false;
		IngameController.GetInstance().Purge();
		RoomData.GetInstance().PurgeData();
		SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK,false);
		SceneManager.LoadScene("Menu");
	}

	public void OnSwitchTable () {
		// Unlike OnExitToLobby, this passes true to UserLeaveTable, leaves isUserStandUp as it is
		// and loads the Reload scene.
		RoomData.GetInstance().UserLeaveTable(GameData.GetInstance().userMetaData.id,true);
		SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK,false);
		IngameController.GetInstance().Purge();
		RoomData.GetInstance().PurgeData();
		SceneManager.LoadScene("Reload");
	}

	public void OnStandup () {
		SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK,false);
		RoomData.GetInstance().isUserStandUp = true;
		// Saves the seat id held at client slot 2 before the room is told of the stand-up.
		user_last_sit_index = RoomData.GetInstance().GetSitData(2).ActualtSitId;
		user_last_sit_index_client = 2;
		OnCloseButton();
		IngameController.GetInstance().OnUserStandUp();
		IngameController.GetInstance().OnPackHand(false,string.Empty,false,true);
		RoomData.GetInstance().UserStandup(GameData.GetInstance().userMetaData.id);
	}

	public void OnStore () {
		// Unity cannot start a coroutine on an inactive object, so the closing animation only
		// starts when the menu is showing.
		if(gameObject.activeInHierarchy) {
			StartCoroutine(MenuPanelShow(false));
		}
		storePanel.gameObject.SetActive(true);
		AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_buychips_clicked");
	}

	public void OnRule () {
		RulePanel.SetActive(true);
		StartCoroutine(MenuPanelShow(false));
	}
}
