/*
 * Spins the object every frame about its local axes, at per-axis degrees per second scaled by
 * globalSpeed.
 */
using UnityEngine;

public class Demo_TurningAround : MonoBehaviour
{
    public float rotSpeed_X;
    public float rotSpeed_Y;
    public float rotSpeed_Z;
    void Update()
    {
        // Multiplying by Time.deltaTime makes the speeds per second, so rotSpeed_Y 90 turns a
        // quarter turn each second.
        transform.Rotate(new Vector3(rotSpeed_X, rotSpeed_Y, rotSpeed_Z) * globalSpeed * Time.deltaTime);
    }

    public float globalSpeed = 1f;
}
