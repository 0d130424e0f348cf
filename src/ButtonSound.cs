/*
 * Sets this object's Image to the on sprite when global audio volume is exactly 1, otherwise off;
 * refreshed at Start and by callers after a volume change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {
    public Sprite on;
    public Sprite off;
    // Use this for initialization
    void Start () {
        RefreshButtonSound();
	}
	
	public void RefreshButtonSound()
    {
        if (AudioListener.volume == 1)
        {
            GetComponent<Image>().sprite = on;
        }
        else
        {
            GetComponent<Image>().sprite = off;
        }
    }
}
