/*
 * Plays the shared TapSource sound whenever this UI element receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TapSound : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick(PointerEventData eventData) {
        TapSource.Tap();
    }
}
