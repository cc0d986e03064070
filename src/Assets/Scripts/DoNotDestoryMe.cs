using UnityEngine;

public class DoNotDestoryMe : MonoBehaviour {
	void Awake(){
		Object.DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
