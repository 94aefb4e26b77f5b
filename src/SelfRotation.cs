using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public float Speed;
    // Update is called once per frame
    public void Update()
    {
        // Speed is degrees per second around the local up axis, so the rate does not depend on
        // frame rate.
        transform.Rotate(Vector3.up, Speed * Time.deltaTime);
    }
}
