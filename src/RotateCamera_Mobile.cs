/*
 * Turns this object about its up axis by the first touch's horizontal drag, multiplied by speed.
 */
using UnityEngine;

public class RotateCamera_Mobile : MonoBehaviour {

    private Touch touch;
    public float speed = 5.0f;

    void Update()
    {
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Moved)
            {
                transform.Rotate(0, touch.deltaPosition.x * speed, 0);
            }
        }
    }
}
