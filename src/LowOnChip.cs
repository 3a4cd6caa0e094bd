/*
 * Handles the low-chip popup buttons, logging analytics and, on Yes, opening the store.
 */
using UnityEngine;

public class LowOnChip : MonoBehaviour {
	public void OnYesClick()
	{
		AnalyticHelper.FireEvent("Low chip popup: Yes");
		IngameController.GetInstance().ingameMenu.OnStore();
	}

	public void OnNoClick()
	{
		AnalyticHelper.FireEvent("Low chip popup: No");
	}
}
