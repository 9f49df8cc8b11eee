/*
 * Scores impacts on one body part of the dummy and tracks whether that part is airborne. Settings
 * come from ManikinSetting for bodyPart, and contacts with other manikin-tagged parts are ignored.
 */
using System;
using UnityEngine;
public class ManikinHitDetecter : MonoBehaviour
{
    public BodyPartParametr bodyPart;

    private float cost;
    private float minForceHit;
    private float maxForceHit;
    private float range;

    public event Action<string, Transform> HitEvent;

    private float nowHitCoef;
    private float nowForceHit;
    private float _nowScore;
    private bool _IsFly;
    public bool IsFly { get { return _IsFly; } }

    public float nowScore
    {
        get
        {
            return _nowScore;
        }

    }

    Transform myTransform;

    void Awake()
    {
        myTransform = transform;
        var param = ManikinSetting.Get(bodyPart);
        cost = param.hit.cost;
        minForceHit = param.hit.minForceHit;
        maxForceHit = param.hit.maxForceHit;
        transform.GetComponent<Rigidbody>().mass = param.mass;

        range = maxForceHit - minForceHit;


        // The part counts as airborne until a non-manikin contact says otherwise.
        _IsFly = true;

    }

    void OnCollisionEnter(Collision col)
    {
        if (!col.transform.CompareTag(MagicNumbers.TagManikin))
        {
            nowForceHit = col.impulse.magnitude;

            if (nowForceHit < minForceHit)
                return;

            if (nowForceHit > maxForceHit)
                nowForceHit = maxForceHit;

            // An impulse under minForceHit scores nothing and leaves the airborne flag alone; one
            // above maxForceHit is capped. With min 10, max 30 and cost 100, impulse 25 adds 75
            // and impulse 50 adds 100.
            nowHitCoef = (nowForceHit - minForceHit) / range;
            // Score builds up only while something listens to HitEvent; ManikinScript subscribes
            // after launch.
            if (HitEvent != null)
            {
                _nowScore += cost * nowHitCoef;
                HitEvent.Invoke(bodyPart, myTransform);
            }
            _IsFly = false;
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (!col.transform.CompareTag(MagicNumbers.TagManikin))
            _IsFly = true;
    }

    void OnCollisionStay(Collision col)
    {
        if (!col.transform.CompareTag(MagicNumbers.TagManikin))
            _IsFly = false;
    }
}
