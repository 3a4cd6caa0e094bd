/*
 * Lets the player scroll through game mode headers and start a private game in the chosen mode.
 * Next and previous update the selected index first, disable both arrows, then run MoveHeader.
 * That slides every header 500 units, easing 20% of the way per step until the first header is
 * within 5 units, then snaps them into place. The arrows are then re-enabled according to whether
 * the selection sits at either end. OnStartGame matches the selected header's text to a game type
 * and loads it with the private lobby's id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PrivateModeConfigPanel : MonoBehaviour 
{
	public Text[] ModeHeaderList;
	public Text[] ValueList;
	public Button NextArrow;
	public Button PreviousArrow;



	private int curSelectedMode;
	private float ModeHeaderGap;
	public MenuController controller;

	// Use this for initialization
	void Start () 
	{
		curSelectedMode = 0;
		ModeHeaderGap = 500;
		setEnableArrow(true,false);
		// Arrows start with only Next enabled, since selection 0 is the first mode, and the panel
		// hides itself after setup.
		gameObject.SetActive(false);
	}

	IEnumerator MoveHeader(bool isNext)
	{
		if((isNext==true && curSelectedMode == ModeHeaderList.Length -1) || (isNext == false && curSelectedMode==0))
		{
			yield return null;
		}
		// Targets are fixed before the slide so easing has a stable end point.
		Vector3[] endPosList = new Vector3[ModeHeaderList.Length];
		int countIndex = 0;
		foreach(Text headerValue in ModeHeaderList)
		{
			Vector3 tempPos = headerValue.transform.localPosition;
			if(isNext)
			{
				tempPos.x -= ModeHeaderGap;
			}
			else
			{
				tempPos.x += ModeHeaderGap;
			}
			endPosList[countIndex] = tempPos;
			countIndex++;
		}
		// scroll code
		while(Vector3.Distance(endPosList[0],ModeHeaderList[0].transform.localPosition) > 5)
		{
			countIndex = 0;
			foreach(Text headerValue in ModeHeaderList)
			{
				Vector3 tempPos = headerValue.transform.localPosition;
				tempPos = Vector3.Lerp(tempPos,endPosList[countIndex],0.2f);
				headerValue.transform.localPosition = tempPos;
				countIndex++;
			}
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		// The final snap removes the up-to-5-unit residue left by the easing.
		countIndex = 0;
		foreach(Text headerValue in ModeHeaderList)
		{
			headerValue.transform.localPosition = endPosList[countIndex];
			countIndex++;
		}
		// end code

		if(curSelectedMode == ModeHeaderList.Length -1)
		{
			setEnableArrow(false,true);
		}
		else if(curSelectedMode == 0)
		{
			setEnableArrow(true,false);
		}
		else
		{
			setEnableArrow(true,true);
		}
		yield return null;
	}

	public void OnNextMode()
	{
		curSelectedMode++;
		setEnableArrow(false,false);
		StartCoroutine(MoveHeader(true));
	}

	public void OnPreviousMode()
	{
		curSelectedMode --;
		setEnableArrow(false,false);
		StartCoroutine(MoveHeader(false));
	}

	private void setEnableArrow(bool nextStatus,bool prevStatus)
	{
		if(nextStatus)
		{
			NextArrow.interactable = true;
		}
		else 
		{
			NextArrow.interactable = false;
		}
		if(prevStatus)
		{
			PreviousArrow.interactable = true;
		}
		else 
		{
			PreviousArrow.interactable = false;
		}
	}

	public void OnCancel()
	{

	}

	public void OnStartGame()
	{
		gameObject.SetActive(false);
		int id = LobbyData.GetInstance().GetIdOfType(GameData._GAME_TYPE.PRIVATE);
		// Matching is by exact display text, so a header with any other text starts nothing after
		// the panel has already hidden.
		if(ModeHeaderList[curSelectedMode].text == "Classic")
		{
			controller.LoadIngame(GameData._GAME_TYPE.CLASSIC,id);
		}
		else if(ModeHeaderList[curSelectedMode].text == "Jo Hukum")
		{
			controller.LoadIngame(GameData._GAME_TYPE.JO_HUKUM,id);
		}
		else if(ModeHeaderList[curSelectedMode].text == "Joker's Club")
		{
			controller.LoadIngame(GameData._GAME_TYPE.JOKERS_CLUB,id);
		}
		else if(ModeHeaderList[curSelectedMode].text == "Blind")
		{
			controller.LoadIngame(GameData._GAME_TYPE.BLIND,id);
		}
	}
}
