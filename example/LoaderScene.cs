using UnityEngine;
using static SceneKit;

/// <summary>The "Loader" scene, as its scene file would hold it: the Loader and its progress bar.</summary>
public static class LoaderScene
{
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null);
        Label("Loading", canvas, "Loading...");
        Obj("Loader", null).AddComponent<Loader>().BarLoading = Bar("BarLoading", canvas, 400);
    }
}
