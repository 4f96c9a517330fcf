/*
 * While the left mouse button is held, each frame casts a ray from uiCamera through the cursor and
 * logs the first collider hit.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public Camera uiCamera;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log("射线检测到" + hit.collider.gameObject);
            }
        }
    }
}
