/*
 * Turns drags on its UI Image into values for CrossPlatformInputManager virtual axes, which other
 * code reads by name. A pointer down records, in static fields shared by all instances, that a
 * drag is active and which object owns it. Each frame the owner turns the pointer's movement into
 * a screen-fraction delta, then scales and clamps it into the horizontal and vertical axes. With
 * two touches the change in finger distance goes to a third axis instead, and after a second with
 * no drag a small constant horizontal value is written.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Image))]
public class SwipeController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField] private string horizontalAxisName = MagicNumbers.AxisX;
    [SerializeField] private string verticalAxisName = MagicNumbers.AxisY;
    [SerializeField] private string distanceFingerAxisName = MagicNumbers.AxisDistanceFingers;


    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;
    private UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_DistanceFingerAxis;

    /// <summary>
    /// Static, so every instance shares one drag. Only the instance whose id is in
    /// DraggedIdSwipeObject writes drag deltas.
    /// </summary>
    static bool IsDrag = false;
    static int DraggedIdSwipeObject = 0;
    // Enabled controllers, which share the axes by name.
    static int EnabledCount = 0;

    public bool IsActionObject = false;

    Vector2 EventDataLastPosition = Vector2.zero;
    private int EventDataID = 0;

    private float timer;

    void Awake() {
        // Starting far in the past lets the idle value in UpdateTimer apply from the first frame.
        timer = -10;
    }

    void OnEnable() {
        EnabledCount++;
        CreateVirtualAxis();
    }

    private void CreateVirtualAxis() {
        // An axis already registered under the name is reused, so every instance writes to the
        // same axis object.
        if (!UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(horizontalAxisName)) {
            m_HorizontalVirtualAxis = new UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        } else {
            m_HorizontalVirtualAxis =
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName);
        }

        if (!UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(verticalAxisName)) {
            m_VerticalVirtualAxis = new UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis(
                verticalAxisName);
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
        } else {
            m_VerticalVirtualAxis = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxisReference(verticalAxisName);
        }

        if (!UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(distanceFingerAxisName)) {
            m_DistanceFingerAxis = new UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis(
                distanceFingerAxisName);
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.RegisterVirtualAxis(
                m_DistanceFingerAxis);
        } else {
            m_DistanceFingerAxis =
                UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxisReference(
                    distanceFingerAxisName);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        // A second finger ends the drag so the pinch handling in Update takes over.
        if (Input.touchCount == 2) {
            OnPointerUp(eventData);
            return;
        }

        IsDrag = true;
        DraggedIdSwipeObject = gameObject.GetInstanceID();

        // For touches the pointer id is the finger id, which PointerPosition matches against
        // Input.touches.
        EventDataID = eventData.pointerId;
        EventDataLastPosition = PointerPosition();
    }

    /// <summary>
    /// The position of the touch whose finger made the pointer; a pointer with no touch is the
    /// mouse.
    /// </summary>
    Vector2 PointerPosition() {
        foreach (Touch touch in Input.touches) {
            if (touch.fingerId == EventDataID)
                return touch.position;
        }
        return Input.mousePosition;
    }

    public void OnPointerUp(PointerEventData eventData) {
        // Any pointer up ends the shared drag, whichever instance received it.
        IsDrag = false;
        DraggedIdSwipeObject = -1;
    }

    void Update() {
        // While two fingers are down the horizontal and vertical axes keep the last value written
        // to them.
        if (Input.touchCount == 2) {
            UpdateDistanceFingers();
        } else {
            UpdateDrag();
            // Outside a pinch the distance axis is reset to 0 each frame.
            UpdateDistanceFinger(0);
        }
    }

    void UpdateDistanceFingers() {
        Touch t1 = Input.GetTouch(0);
        Touch t2 = Input.GetTouch(1);

// Find the position in the previous frame of each touch.
        Vector2 t1PrevPos = t1.position - t1.deltaPosition;
        Vector2 t2PrevPos = t2.position - t2.deltaPosition;

// Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevVector = (t1PrevPos - t2PrevPos).magnitude;

// Find the magnitude of the vector (the distance) between the touches in each frame.
        float vector = (t1.position - t2.position).magnitude;

// Find the difference in the distances between each frame.
        float deltaMagnitudeDiff = prevVector - vector;

        UpdateDistanceFinger(deltaMagnitudeDiff);
    }

    private void UpdateDrag() {
        if (IsDrag == false) {
            UpdateVirtualAxis(Vector2.zero);
            UpdateTimer();
            return;
        }

        // Refreshed on every instance while any drag is active, so the idle value resumes only a
        // second after the drag ends. Unscaled time keeps this working while the game is paused.
        timer = Time.unscaledTime;

        // Other instances stop here without writing, so they do not overwrite the owner's axis
        // values.
        if (DraggedIdSwipeObject != gameObject.GetInstanceID()) {
            return;
        }

        Vector2 delta = PointerPosition() - EventDataLastPosition;
        // Dividing by screen size removes the resolution, so a 54 px move on a 1080 px wide screen
        // gives 0.05.
        delta.x = delta.x / Screen.width;
        delta.y = delta.y / Screen.height;
        EventDataLastPosition = PointerPosition();
        UpdateVirtualAxis(delta);
    }

    void UpdateVirtualAxis(Vector2 delta) {
        // Example: 0.05 becomes 0.3, passes the 2.5 cap and the 0.002 dead zone, then becomes 5.1.
        // The horizontal axis gets 6.885 and the vertical 0. The cap limits the vector to 42.5
        // after the last scaling.
        delta *= 6;
        if (delta.magnitude > 2.5f)
            delta = delta.normalized * 2.5f;
        if (delta.magnitude < 0.002f)
            delta = new Vector3(0.0f, 0.0f, 0.0f);
        delta *= 17;

        m_HorizontalVirtualAxis.Update(delta.x * 1.35f);
        m_VerticalVirtualAxis.Update(delta.y);
    }

    void UpdateDistanceFinger(float distance) {
        // A pinch from 300 px to 250 px between frames gives 50, which is written as 5; spreading
        // fingers give negative values.
        m_DistanceFingerAxis.Update(distance * 0.1f);
    }

    void OnDisable() {
        // Unregisters by name, so only the last enabled controller removes the shared axes.
        if (--EnabledCount > 0)
            return;
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(horizontalAxisName))
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(verticalAxisName))
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.AxisExists(distanceFingerAxisName))
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.UnRegisterVirtualAxis(distanceFingerAxisName);
    }

    void UpdateTimer() {
        if (Time.unscaledTime - timer > 1) {
            // Traced through UpdateVirtualAxis, this writes -0.05508 to the horizontal axis and 0
            // to the vertical. It is kept because 0.0024 is above the 0.002 dead zone.
            UpdateVirtualAxis(new Vector2(-0.0004f,0));
        }
    }
}
