/*
 * Loading screen that reads the target scene index from the LoaderInfo singleton, destroys that
 * carrier object and loads the scene asynchronously while sliding a bar image to show progress.
 * With no LoaderInfo present it quits the application.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public const string LoaderObjName = "#LoaderInfo";

    public Image BarLoading;
    AsyncOperation async = null;


    // Use this for initialization
    void Start()
    {
        LoadInfo();
    }

    void LoadInfo()
    {
        LoaderInfo LI = LoaderInfo.Instance;


        if (LI == null)
        {
            Application.Quit();
            return;
        }

        StartCoroutine(Load(LI.IDLevel));
    }

    // Update is called once per frame
    void Update()
    {
        if (async != null)
            if (lastProgress != async.progress)
            {
                RefreshBar();
                lastProgress = async.progress;
            }
    }


    /// <summary>
    /// Starts at -1 so the first frame always redraws; after that Update redraws only when progress
    /// changes.
    /// </summary>
    public float lastProgress = -1;

    void RefreshBar()
    {
        // Shifts the bar left by the unloaded share of its width: width 200 at progress 0.5 gives
        // x = -100, and progress 1 gives 0.
        float crd = async.progress * BarLoading.rectTransform.rect.width - BarLoading.rectTransform.rect.width;

        BarLoading.rectTransform.localPosition = new Vector2(crd, 0);
    }

    IEnumerator Load(int id)
    {
        Destroy(LoaderInfo.Instance.gameObject);
        async = SceneManager.LoadSceneAsync(id);
        
        async.allowSceneActivation = true;
        yield return async;
    }

}
