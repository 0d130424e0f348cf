/*
 * Sets LayoutElement minimums once at Start from screen height. At 1080 pixels, minWidth is 690.12
 * and minHeight is 42.12.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAutoMin : MonoBehaviour {
	private LayoutElement layoutElement;
	public float PrecentWidth = 63.9f;
	// Use this for initialization
	void Start () {
		layoutElement = GetComponent<LayoutElement> ();
		Refresh ();
	}

	void Refresh(){
		layoutElement.minWidth = Screen.height * PrecentWidth / 100f;
		layoutElement.minHeight = Screen.height * 0.039f;
	}
}
