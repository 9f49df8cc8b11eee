/*
 * Turns device tilt into a smoothed steering value and gates throttle and nitro, all depending on
 * whether control is currently caught. CalibrateAccelerometer both records the neutral tilt and
 * catches control.
 */
using UnityEngine;

public static class ControlLogic
{
    const float speedSteerAngleChange = 3f;

    static Matrix4x4 calibrationMatrix;

    static bool isCatchControl;


    static float steerAngle;

    public static void CalibrateAccelerometer()
    {
        CatchControl(true);

        Vector3 accel = Input.acceleration;
        Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), accel);
        // The rotation maps the straight-down axis onto the current reading. Inverting it makes
        // later readings relative to this pose, so holding the device still gives roughly
        // (0,0,-1).
        calibrationMatrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f)).inverse;
    }

    public static Vector3 GetAccelerometerValue()
    {
        return calibrationMatrix.MultiplyVector(Input.acceleration);
    }

    public static float GetGasInputAccess(bool gasPressed)
    {
        return ((isCatchControl && gasPressed) ? 1f : 0);
    }

    public static bool GetNitroInputAccess(bool nitroPressed)
    {
        return (isCatchControl && nitroPressed);
    }


    public static float GetSteerAngle()
    {
        if (!isCatchControl)
            return steerAngle = Mathf.Lerp(steerAngle, 0, Time.smoothDeltaTime * speedSteerAngleChange);

        Vector3 accelerator = ControlLogic.GetAccelerometerValue();
        // The target is tilt x scaled by 2 and clamped: x=0.25 gives 0.5, and x≥0.5 gives full
        // lock 1. The stored angle moves smoothDeltaTime*3 of the way each call, about 5% at 60
        // fps.
        return steerAngle = Mathf.Lerp(steerAngle, Mathf.Clamp(accelerator.x / 0.5f, -1, 1), Time.smoothDeltaTime * speedSteerAngleChange);
    }

    public static void CatchControl(bool value)
    {
        isCatchControl = value;
    }
}
