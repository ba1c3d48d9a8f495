/*
 * Pans the camera sideways while an arrow key is held, moving speed units per second scaled by
 * frame time, and stops once x passes clampLeft or clampRight.
 */
using UnityEngine;

public class CamerController : MonoBehaviour
{

    public float speed;
    

    public float clampLeft;
    public float clampRight;
    float cameraX;
    void Start()
    {
        cameraX = transform.position.x;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // The bound is checked before the move, so x can overshoot the clamp by at most one
            // frame's step.
            if (transform.position.x < clampRight)
            {
                transform.Translate(new Vector3(speed * Time.deltaTime, 0f, 0f));
            } 

        }
 
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (transform.position.x > clampLeft)
            {
                transform.Translate(new Vector3(-speed * Time.deltaTime, 0f, 0f));
            }
        }

        if (Input.GetKey(KeyCode.Space))
        {
            Debug.Log(cameraX);
        }
    }
}
