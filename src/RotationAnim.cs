/*
 * Spins the object around its Z axis by rotation degrees every physics step.
 */
using UnityEngine;

public class RotationAnim : MonoBehaviour {

    [SerializeField]
    private float rotation = 0.2f;
    void FixedUpdate() {
        transform.Rotate(Vector3.forward, rotation);
    }

}
