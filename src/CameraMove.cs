/*
 * Orbits the camera around a pivot from cross-platform input axes and zooms by moving this object
 * along its local Z. Each LateUpdate adds the input to a target Euler angle, where the Y axis
 * drives pitch and the X axis yaw, clamps the pitch, then eases the pivot toward it. The required
 * FollowTransformRotationScript supplies the target that the context-menu reset moves the pivot
 * onto.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(FollowTransformRotationScript))]
public class CameraMove : MonoBehaviour
{
  [SerializeField]
  float minX;
  [SerializeField]
  float maxX;

  [SerializeField]
  float minPositionCameraZ;
  [SerializeField]
  float maxPositionCameraZ;

  public Transform CenterCameraRotation; // родительский коньнектер

  [HideInInspector]
  public FollowTransformRotationScript cameraRotationFollow;
  Transform myTransform;

  Quaternion m_CameraTargetRot;
  public Transform cameraTransform = null; // a reference to the main camera in the scenes transform   
  Vector3 RotateTo = Vector3.zero; // угол вращения камеры

  private void Awake()
  {
    myTransform = transform;

    cameraRotationFollow = GetComponent<FollowTransformRotationScript>();

    m_CameraTargetRot = CenterCameraRotation.rotation;
    // Seeding the target from the pivot's current angles stops the first frames from swinging it
    // toward zero.
    RotateTo = CenterCameraRotation.eulerAngles;
  }

  [ContextMenu("Move Center to Default position")]
  void MoveCenterToDefault()
  {
    CenterCameraRotation.position = cameraRotationFollow.TargetTransform.position;
  }

  void LateUpdate()
  {
    RotateTo += new Vector3(CrossPlatformInputManager.GetAxis(MagicNumbers.AxisY), CrossPlatformInputManager.GetAxis(MagicNumbers.AxisX), 0f);
    RotateTo = ClampXAngle(RotateTo);

    // A factor of 2 × deltaTime covers about 3% of the remaining angle per frame at 60 fps (2/60 ≈
    // 0.033), so turning lags and eases in.
    CenterCameraRotation.eulerAngles = Quaternion.Slerp(
      CenterCameraRotation.rotation, Quaternion.Euler(RotateTo), 2f * Time.deltaTime).eulerAngles;

    myTransform.localPosition = myTransform.localPosition.SetZ(
      Mathf.Clamp(myTransform.localPosition.z + CrossPlatformInputManager.GetAxis(MagicNumbers.AxisDistanceFingers), minPositionCameraZ, maxPositionCameraZ)
      );
  }

  Vector3 ClampXAngle(Vector3 input)
  {
    return new Vector3(Mathf.Clamp(input.x, minX, maxX), input.y, input.z);
  }
}
