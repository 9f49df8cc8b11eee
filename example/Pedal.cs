using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// Host-side stand-in for the editor's EventTrigger on a pedal: pointer down sends true and
    /// pointer up sends false to the bound method (NavigationWindow.PressGaz / PressNitro).
    /// </summary>
    public class Pedal : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent<bool> onPress = new UnityEvent<bool>();

        public void OnPointerDown(PointerEventData eventData)
        {
            onPress.Invoke(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPress.Invoke(false);
        }
    }
}
