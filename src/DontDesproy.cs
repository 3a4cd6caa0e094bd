/*
 * Keeps one instance alive across scene loads; any later copy destroys its whole GameObject in
 * Awake.
 */
using UnityEngine;

public class DontDesproy : MonoBehaviour {

    private static DontDesproy _instance = null;

	// Use this for initialization
	void Awake () {
        if(_instance != null && _instance != this){
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        _instance = this;
	}
}
