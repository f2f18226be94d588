/*
 * Spins the object every frame about transform.forward at 500 degrees per second.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
    private float speed = -500;

    private void Update()
    {
        transform.Rotate(transform.forward * Time.deltaTime * speed);
    }
}
