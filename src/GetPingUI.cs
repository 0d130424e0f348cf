using UnityEngine;
using UnityEngine.UI;

public class GetPingUI : MonoBehaviour {
    Text text;

	// Update is called once per frame
	void Update () {
	    if(text == null)
        {
            text = GetComponent<Text>();
            return;
        }
        // The value shown is what PhotonNetwork.GetPing returns.
        text.text = "Ping: " + PhotonNetwork.GetPing();
	}
}
