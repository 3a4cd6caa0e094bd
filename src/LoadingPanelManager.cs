/*
 * Shows a loading message followed by animated dots. SetMsg stores the text and, when asked and
 * the object is active, starts a coroutine that cycles the dot count every 0.15 seconds while the
 * object stays active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingPanelManager : MonoBehaviour 
{
	public Text MsgText;
	private string curText;
	private string curDots;

	public void SetMsg(string msg,bool startImmediate=false)
	{
		curText = msg;
		curDots = ".";
		MsgText.text = curText + " " + curDots;
		if(startImmediate && gameObject.activeInHierarchy)
		{
			StartCoroutine(ShowLoading());
		}
	}

	IEnumerator ShowLoading()
	{
		while(this.gameObject.activeInHierarchy)
		{
			// Cycles from one to four dots and back to one.
			if(curDots.Length == 1)
			{
				curDots = "..";
			}
			else if(curDots.Length == 2)
			{
				curDots = "...";
			}
			else if(curDots.Length == 3)
			{
				curDots = "....";
			}
			else
			{
				curDots = ".";
			}
			MsgText.text = curText + " " + curDots;
			yield return new WaitForSeconds(0.15f);
		}
		yield return null;
	}
}
