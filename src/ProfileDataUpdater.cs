/*
 * Copies the user's name, XP, level, chips and tickets from GameData into every Text in the
 * matching arrays. This runs once at Start and again whenever UpdateProfileData is called. Awake
 * stores the most recently awakened instance in a static field so other code can reach it through
 * GetInstance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileDataUpdater : MonoBehaviour {

	private static ProfileDataUpdater _instance = null;

	public Text[] NameTextList;
	public Text[] XPTextList;
	public Text[] LevelTextList;
	public Text[] ChipTextList;
	public Text[] TicketTextList;


	void Awake(){
		_instance = this;
	}

	void Start () {
		UpdateProfileData();
	}

	public void UpdateProfileData () {
		string userName = GameData.GetInstance().userMetaData.name;
		// Concatenating with string.Empty converts each numeric field to text once, and that one
		// string is shared by all its labels.
		string userXP = string.Empty+GameData.GetInstance().userMetaData.xp;
		string userLevel = string.Empty+GameData.GetInstance().userMetaData.level;
		string userChips = string.Empty+GameData.GetInstance().userMetaData.chips;
		string userTickets = string.Empty+GameData.GetInstance().userMetaData.tickets;

		foreach (var item in NameTextList){
			item.text = userName;
		}
		foreach(var item in XPTextList){
			item.text = userXP;
		}
		foreach(var item in LevelTextList){
			item.text = userLevel;
		}
		foreach(var item in ChipTextList){
			item.text = userChips;
		}
		foreach(var item in TicketTextList){
			item.text = userTickets;
		}
	}

	public static ProfileDataUpdater GetInstance () {
		return _instance;
	}

}
