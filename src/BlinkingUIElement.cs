/*
 * Toggles UIElement on and off each time a countdown of TimeBlinking seconds runs out, so with the
 * default of 1 it is shown for one second and hidden for the next. DownTimeBlinking is the
 * countdown, reset in Start and after every flip.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingUIElement : MonoBehaviour
{

    public float TimeBlinking = 1;
    public float DownTimeBlinking;

    public GameObject UIElement;
    // Use this for initialization
    void Start()
    {
        DownTimeBlinking = TimeBlinking;
    }

    // Update is called once per frame
    void Update()
    {
        DownTimeBlinking -= Time.deltaTime;

        if (DownTimeBlinking <= 0)
        {
            if (UIElement.activeSelf)
            {
                UIElement.SetActive(false);
            }
            else
            {
                UIElement.SetActive(true);
            }
            DownTimeBlinking = TimeBlinking;
        }
    }
}
