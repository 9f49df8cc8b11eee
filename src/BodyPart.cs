/*
 * On Awake, applies the mass and centre of mass configured in ManikinSetting for this body part.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    public BodyPartParametr part;

    // Use this for initialization
    public void Awake()
    {
        var param = ManikinSetting.Get(part);
        GetComponent<RigidBodyCenterOfMass>().SetCenter(param.centerOfMass);
        GetComponent<Rigidbody>().mass = param.mass;
    }

}
