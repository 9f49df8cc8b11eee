/*
 * Shared constants for input axis names, tags, ad limits and timer keys, plus two gameplay
 * conversion formulas.
 */
using UnityEngine;


public static class MagicNumbers
{
    //Input
    public const string AxisX = "Mouse X";
    public const string AxisY = "Mouse Y";
    public const string AxisDistanceFingers = "DistanceFinger";

    //Tags
    public const string TagManikin = "Manikin";
    public const string TagCar = "Car";
    //ADs
    public const int MaxManikinAds = 10;
    //Timers
    public const string TimerFewManikin = "FewManikin";
    
    public const float KMPH = 3.6f;

    public static float ConvertToRealMetras(float distance)
    {
        // Divides the scene distance by 6: 30 units gives 5.
        return distance / 6f;
    }

    public static Vector3 GetForceFlyManikin(float currentSpeed)
    {
        // 500*speed/10 equals 50*speed. Speed 10 gives 500 and a force of (0,1000,500); the
        // vertical part is always twice the forward part.
        float nowSpeed = 500f * currentSpeed / 10;
        return new Vector3(0, nowSpeed * 2f, nowSpeed);
    }
}
