/*
 * Turns a linked object's children and grandchildren on only while this object is near the main
 * camera's view. Update tests the viewport position and distance each frame. The Act setter
 * applies a change only when the value flips, skipping anything tagged "Detach".
 */
using UnityEngine;

public class CameraAct : MonoBehaviour
{
    Camera cam;
    bool _act=false;
    public GameObject chield;
    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }
     public bool Act
    {
        get => _act;
        set
        {
            if (value == _act) return;
            _act = value;
            if (chield)
            {
                // Grandchildren are toggled before their parent, each child independently, and any
                // tagged "Detach" keep their current active state.
                foreach (Transform child in chield.transform)
                {
                    foreach (Transform child_child in child)
                    {
                        if (!child_child.gameObject.CompareTag("Detach"))
                        {
                            child_child.gameObject.SetActive(_act);
                        }
                    }
                    if (!child.gameObject.CompareTag("Detach"))
                    {
                        child.gameObject.SetActive(_act);
                    }
                }
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

        Vector3 sp = cam.WorldToViewportPoint(transform.position);
        // The viewport runs from 0 to 1 on screen. Allowing −0.7 to 1.5 keeps objects just off
        // screen active. Anything more than 10 units from the camera is turned off regardless.
        if (sp.x < -0.7f || sp.x > 1.5f || sp.y < -0.7f || sp.y >1.5f || Vector3.Distance(cam.transform.position, transform.position) > 10)
        {
            Act = false;
        }
        else
        {
            Act = true;
        }

    }
}
