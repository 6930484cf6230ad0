using UnityEngine;

public class IPUpdate : MonoBehaviour {

    UILabel IP;

    // Use this for initialization
    void Start () {
        IP = GetComponent<UILabel>();	
	}
	
	// Update is called once per frame
	void Update () {
        // Re-read every frame, so the label follows any change to PlayerData.Gold.
        IP.text = PlayerData.Gold.ToString();
	}

}
