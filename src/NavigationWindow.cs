/*
 * Displays nitro fill, distance and speed, and forwards gas and nitro button states to any
 * listeners on GazEvent and NitroEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigationWindow : BaseWindow
{
    [SerializeField]
    private Image NitroImage;
    [SerializeField]
    private Text Distance;
    [SerializeField]
    private Text Speed;

    public System.Action<bool> GazEvent;
    public System.Action<bool> NitroEvent;

    /// <summary>
    /// Image.fillAmount is kept between 0 and 1.
    /// </summary>
    public void SetNitroRange(float fillAmaunt) => NitroImage.fillAmount = fillAmaunt;
    public void SetDistanceAndSpeed(int distance, int speed)
    {
        Distance.text = string.Format("{0} m", distance);
        Speed.text = string.Format("{0} km/h", speed);
    }

    public void PressGaz(bool value)
    {
        // A press with no subscriber is dropped.
        if (GazEvent != null)
            GazEvent(value);
    }
    public void PressNitro(bool value)
    {
        if (NitroEvent != null)
            NitroEvent(value);
    }
}
