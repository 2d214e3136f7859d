using UnityEngine;

/// <summary>
/// Spins the child model to look like it rolls with the parent's body.
/// </summary>
public class RollTheBall : MonoBehaviour {

    public Rigidbody rigidBody;
    public bool AutoRotate = true;

    void Awake() {
        // Use the Rigidbody of the parent since both joints don't have one.
        rigidBody = transform.parent.GetComponent<Rigidbody>();
    }

    void LateUpdate() {
        if (AutoRotate)
        {
            // Roll the joint depending on the velocity of the Rigidbody
            Vector3 velocity = rigidBody.velocity;
            // Turns about the world axis velocity × down by an angle in degrees equal to the speed
            // each frame, so it does not depend on frame rate.
            transform.Rotate(Vector3.Cross(velocity, Vector3.down), velocity.magnitude, Space.World);
        }
        else transform.rotation = Quaternion.identity;
    }
}
