using UnityEngine;

public class AppSecurity : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		if(Application.sandboxType == ApplicationSandboxType.SandboxBroken){	//detect tools
			Application.Quit();
		}
	}
}
