using UnityEngine;

public class RigidBodyCenterOfMass : MonoBehaviour
{
    /// <summary>
    /// The centre is in the Rigidbody's local space.
    /// </summary>
    public void SetCenter(Vector3 center)
    {
        GetComponent<Rigidbody>().centerOfMass = center;
    }
}
