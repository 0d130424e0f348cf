/*
 * Holds a UI Text reference and publishes the most recently awakened component through the static
 * Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeltaTimeUI : MonoBehaviour
{
    public Text Text = null;

    public static DeltaTimeUI Instance = null;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }

    public void UpdateText()
    {
        
    }
}
