/*
 * Controls the pause menu. Pause freezes game time with timeScale 0 and swaps the other canvases
 * for the pause canvas, and Unpause reverses both. The sound button toggles global volume between
 * 0 and 1 and then refreshes its sprite.
 */
using UnityEngine;

public class PauseHandler : MonoBehaviour
{
    public static PauseHandler Instance = null;

    public GameObject[] CanvasesOther;
    public GameObject CanvasPause;
    public GameObject ButtonSound;


    void Awake()
    {
        Instance = this;
    }




    public void Pause()
    {
        Time.timeScale = 0;
        SetActiveOtherCanvases(false);
        SetActiveCanvasPause(true);
        ButtonSound.GetComponent<ButtonSound>().RefreshButtonSound();

    }

    public void Unpause()
    {
        Time.timeScale = 1;
        SetActiveOtherCanvases(true);
        SetActiveCanvasPause(false);

    }

    public void GoMenu()
    {
        // timeScale is reset to 1 so the loaded scene does not start frozen after a pause.
        C_Loader.Instance.LoadLevel((int)GameManager.ArrayNameScene.Game);
        Time.timeScale = 1;
    }

    public void CheckSound()
    {
        // Any volume other than exactly 1 is treated as muted and becomes 1.
        if (AudioListener.volume == 1)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
        ButtonSound.GetComponent<ButtonSound>().RefreshButtonSound();

    }
    public void SetActiveOtherCanvases(bool value)
    {
        for (int i = 0; i < CanvasesOther.Length; i++)
        {
            CanvasesOther[i].SetActive(value);
        }
    }

    void SetActiveCanvasPause(bool value)
    {
        CanvasPause.SetActive(value);
    }
}
