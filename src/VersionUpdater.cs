using UnityEngine;
using UnityEngine.UI;

public class VersionUpdater : MonoBehaviour {

	public Text version;
	// Use this for initialization
	void Start () {
		version.text = "v" + Application.version;
	}
}
