using UnityEngine;
using UnityEngine.UI;

public class FlyAndHideText : MonoBehaviour {

    RectTransform rT;
    public Text t;
    public Image i;
    public float SpeedHide = 5;
    public float SpeedFly = 5;
    public GameObject MainCamera;

    GameObject point;

    bool isLaunch = false;
    /// <summary>
    /// Parents the text to the 3D canvas and starts it at the given point.
    /// </summary>
    public void MyStart(GameObject g)
    {
        transform.SetParent(Map.Instance.Canvas3D.transform);
        Launch(g);
        
    }


    public void Launch(GameObject g)
    {

        transform.position = g.transform.position;
        point = g;
        isLaunch = true;
    }
    // Update is called once per frame
    void Update () {

        // Fills in references lazily on the first frame and skips that frame's motion.
        if (rT == null || MainCamera == null)
        {
            rT = GetComponent<RectTransform>();
            MainCamera = Camera.main.gameObject;
            return;
        }

        // Follows the point on X and Z only, so the upward drift on Y is kept; with no point yet,
        // or once it is destroyed, the text stays where it is and still fades.
        if (point != null)
        {
            Vector3 targetPos = new Vector3(point.transform.position.x, transform.position.y, point.transform.position.z);
            Vector3 myPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            transform.position = Vector3.Lerp(myPos, targetPos, Time.deltaTime * 10);
        }


        if (!isLaunch) return;
      
        transform.GetComponent<RectTransform>().LookAt(MainCamera.transform.position);

        transform.position += Vector3.up * SpeedFly * Time.deltaTime;
        t.color = new Color(t.color.r, t.color.g, t.color.b, t.color.a - Time.deltaTime * SpeedHide);
        i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - Time.deltaTime * SpeedHide);
        // The text fades at SpeedHide alpha per second and is destroyed once it is invisible; with
        // 5 a fully opaque text lasts 0.2 seconds.
        if (t.color.a <= 0) Dead();
    }

    void Dead()
    {
        Destroy(gameObject);
    }
}
