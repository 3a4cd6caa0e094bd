using UnityEngine;

public class FTUEHelper
{
	private const string PREF_KEY_STEP = "ftue_step_";
	private static FTUEHelper _instance = null;

	public static FTUEHelper GetInstance()
	{
		if (_instance == null)
		{
			_instance = new FTUEHelper();
		}
		return _instance;
	}

	bool IsStepDone(FTUEData.FTUE_STEPS step)
	{
		return PlayerPrefs.GetInt(PREF_KEY_STEP + (int)step, 0) == 1;
	}

	// shows the step's hint on the scene's FTUE popup, unless the step is done
	public void ShowPopUp(FTUEData.FTUE_STEPS step, FTUEArrowManager.DIRECTION dir, Vector3 popPos)
	{
		FTUEPopUpManager popUp = Object.FindObjectOfType<FTUEPopUpManager>();
		if (popUp != null && !IsStepDone(step))
		{
			popUp.SetContent(FTUEData.FTUE_Msgs[(int)step], popPos, dir);
		}
	}

	// ends the step: hides its hint and keeps it from showing again
	public void CheckFTUEStep(FTUEData.FTUE_STEPS step)
	{
		if (IsStepDone(step))
		{
			return;
		}
		PlayerPrefs.SetInt(PREF_KEY_STEP + (int)step, 1);
		PlayerPrefs.Save();
		FTUEPopUpManager popUp = Object.FindObjectOfType<FTUEPopUpManager>();
		if (popUp != null)
		{
			popUp.HidePopup();
		}
	}
}
