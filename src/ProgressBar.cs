/*
 * Fills an Image by how far the user's XP has progressed through the current level's range, and
 * labels the bar with the range's upper bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {
	public Image bar;
	public Text curVal;
	public Text targetValue;
	// Use this for initialization
	void Awake () {
		bar = gameObject.GetComponent<Image>();
		// This is the fraction of the range covered: with min 100, max 200 and xp 150,
		// (150-100)/(200-100) gives a fill of 0.5.
		float step = (float)(GameData.GetInstance().userMetaData.xp - GameData.GetInstance().levelData.min_range) / (float)(GameData.GetInstance().levelData.max_range - GameData.GetInstance().levelData.min_range);
		bar.fillAmount = step;
		targetValue.text = string.Empty + GameData.GetInstance().levelData.max_range;
	}
	
	public void updateBar(){
		float step = (float)(GameData.GetInstance().userMetaData.xp - GameData.GetInstance().levelData.min_range) / (float)(GameData.GetInstance().levelData.max_range - GameData.GetInstance().levelData.min_range);
		bar.fillAmount = step;
	}
}
