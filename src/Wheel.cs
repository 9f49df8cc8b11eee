using UnityEngine;

/// <summary>
/// Drives the WheelCollider on the same object.
/// </summary>
public class Wheel : MonoBehaviour
{
    private WheelCollider wheelCollider;

    public float motorTorque
    {
        get { return wheelCollider.motorTorque; }
        set { wheelCollider.motorTorque = value; }
    }

    public float steerAngle
    {
        get { return wheelCollider.steerAngle; }
        set { wheelCollider.steerAngle = value; }
    }

    public void Init()
    {
        wheelCollider = GetComponent<WheelCollider>();
    }

    /// <summary>
    /// Mobility is the sideways grip: the stiffness of the collider's sideways friction.
    /// </summary>
    public void SetMoility(float value)
    {
        WheelFrictionCurve friction = wheelCollider.sidewaysFriction;
        friction.stiffness = value;
        wheelCollider.sidewaysFriction = friction;
    }
}
