using UnityEngine;

/// <summary>
/// The goal: a solid block with a trigger zone in front of it on the same object. The zone reports
/// the car entering it, the block reports whatever hits it.
/// </summary>
public class BlockScript : MonoBehaviour
{
    public System.Action ZoneCollisionEnterEvent;
    public System.Action<string> SomebodyHitEvent;

    // Car colliders inside the zone now.
    private int carCollidersInZone;
    private bool wasHit;
    private bool hitDelivered;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(MagicNumbers.TagCar))
            return;

        carCollidersInZone++;
        if (carCollidersInZone == 1 && ZoneCollisionEnterEvent != null)
            ZoneCollisionEnterEvent();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(MagicNumbers.TagCar) && carCollidersInZone > 0)
            carCollidersInZone--;
    }

    private void OnCollisionEnter(Collision col)
    {
        wasHit = true;
        if (SomebodyHitEvent != null)
        {
            hitDelivered = true;
            SomebodyHitEvent(col.transform.tag);
        }
    }

    public bool CheckZone()
    {
        return carCollidersInZone > 0;
    }

    /// <summary>
    /// True when the block was hit but no hit ever reached a SomebodyHitEvent listener.
    /// </summary>
    public bool CheckHit()
    {
        return wasHit && !hitDelivered;
    }
}
