/*
 * Slides a row of mode header texts left or right by a fixed gap to choose an elite game mode,
 * then launches that mode. The next and previous handlers change the selected index, disable both
 * arrows and start a coroutine that eases every header toward its target; once it settles, the
 * arrows are re-enabled according to the new position. Starting a game maps the selected header's
 * text to a game type and passes it, with the elite type's id, to the menu controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EliteModePanel : MonoBehaviour {

    public Text[] ModeHeaderList;
    public Button NextArrow;
    public Button PreviousArrow;

    int curSelectedMode;
    float ModeHeaderGap;

    public MenuController controller;

	// Use this for initialization
	void Start () 
    {
        curSelectedMode = 0;
        // Each step shifts every header by 500 units along x in local space.
        ModeHeaderGap = 500f;
        // Index 0 is the first mode, so only the next arrow starts enabled.
        setEnableArrow(true, false);

        gameObject.SetActive(false);
	}

    IEnumerator MoveHeader(bool isNext)
    {
        if ((isNext && curSelectedMode == ModeHeaderList.Length-1) || (!isNext && curSelectedMode == 0))
        {
            yield return null;
        }

        // Targets are computed once before animating, so each header ends one gap from where it
        // started.
        Vector3[] endPosList = new Vector3[ModeHeaderList.Length];
        int index = 0;
        foreach (Text each in ModeHeaderList)
        {
            Vector3 endPos = each.transform.localPosition;
            if (isNext)
                endPos.x -= ModeHeaderGap;
            else
                endPos.x += ModeHeaderGap;

            endPosList[index] = endPos;
            index++;
        }


        // Only the first header is measured; each pass moves 20% of the remaining distance, e.g.
        // 500 becomes 400, then 320, until it is under 5.
        while (Vector3.Distance(endPosList[0], ModeHeaderList[0].transform.localPosition) > 5f)
        {
            index = 0;
            foreach (Text each in ModeHeaderList)
            {
                each.transform.localPosition = Vector3.Lerp(each.transform.localPosition, endPosList[index], 0.2f);
                index++;
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // The caller has already changed curSelectedMode, so the arrows reflect the new position.
        if (curSelectedMode == ModeHeaderList.Length-1)
        {
            setEnableArrow(false, true);
        }
        else if (curSelectedMode == 0)
        {
            setEnableArrow(true, false);
        }
        else
        {
            setEnableArrow(true, true);
        }
            
        yield return null;
    }


	public void OnNextMode()
    {
        curSelectedMode++;

        // Both arrows stay off during the slide, so no second slide can be started from them
        // mid-animation.
        setEnableArrow(false, false);
        StartCoroutine(MoveHeader(true));
    }

    public void OnPreviousMode()
    {
        curSelectedMode--;

        setEnableArrow(false, false);
        StartCoroutine(MoveHeader(false));
    }

    void setEnableArrow(bool nextStatus, bool prevStatus)
    {
        if (nextStatus)
            NextArrow.interactable = true;
        else
            NextArrow.interactable = false;

        if (prevStatus)
            PreviousArrow.interactable = true;
        else
            PreviousArrow.interactable = false;
    }


    public void OnCancel()
    {
    }


    public void OnStartGame()
    {
        gameObject.SetActive(false);
        int id = LobbyData.GetInstance().GetIdOfType(GameData._GAME_TYPE.ELITE);

        // Header text must match these strings exactly; any other text launches nothing.
        if (ModeHeaderList[curSelectedMode].text == "Classic")
            controller.LoadIngame(GameData._GAME_TYPE.CLASSIC, id);
        else if (ModeHeaderList[curSelectedMode].text == "Joker's Club")
            controller.LoadIngame(GameData._GAME_TYPE.JOKERS_CLUB, id);
        else if (ModeHeaderList[curSelectedMode].text == "Blind")
            controller.LoadIngame(GameData._GAME_TYPE.BLIND, id);
    }
}
