using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    void Start()
    {
        // Only the object that Find returns for this name keeps playing; any other copy destroys
        // itself.
        if (GameObject.Find("BackgroundMusic").gameObject != gameObject)
        {
            Destroy(gameObject);    // Ямарваа нэг байна гэвэл өөрийгөө дэсруулна
        }
        DontDestroyOnLoad(gameObject);  // Устахгүй гэж бат дарна
    }
}
