/*
 * Controls the crash dummy. It starts as a simple model whose hands follow steering. After
 * TakeCollision throws it from the car, it watches every ManikinHitDetecter among its children.
 * Hits are scored and reported through ManikinGetHitEvent, and time with all parts off the ground
 * is added up and reported. Once the body slows below 10, the end-of-flight event fires. Init must
 * run first because it caches the detectors that scoring, fly checks and hit subscription loop
 * over.
 */
using UnityEngine;
using System;

public class ManikinScript : MonoBehaviour
{
    [Header("Маникены")]
    public GameObject ragdollManicken;
    public GameObject SimpleManicken;
    public Rigidbody Body;
    public Collider[] CriticalColliders;

    [Header("Руки для руля")]
    public Transform steeringHands;

    [Header("Точка наблюдения для камеры")]
    public Transform watchCameraPoint;

    [Header("Звуки")]
    [SerializeField]
    SoundName ScreamSound;

    [SerializeField]
    SoundName[] HitManikinSounds;

    ManikinHitDetecter[] hitDetecters;
    
    bool checkFly;

    [HideInInspector]
    public float flyTime;
    public Action<float> FlyTimeChangedAction;

    //manikins
    public event Action<float> ManikinGetHitEvent;
    public event Action ManikinEndFlyEvent;

    public void Init()
    {
        SimpleManicken.SetActive(true);
        ragdollManicken.SetActive(false);

        // The true argument includes inactive children, so the ragdoll's detectors are found while
        // it is still hidden.
        hitDetecters = GetComponentsInChildren<ManikinHitDetecter>(true);
    }

    void FixedUpdate()
    {
        // A steer value in [-1,1] turns the hands up to 13 degrees either way around Y.
        steeringHands.localEulerAngles = Extentions.SetY(steeringHands.localEulerAngles, -13 * ControlLogic.GetSteerAngle());
    }

    public float GetScores()
    {
        float ResultScore = 0;

        for (int i = 0; i < hitDetecters.Length; i++)
            ResultScore += hitDetecters[i].nowScore;

        return ResultScore;
    }

    public float GetFlyTime()
    {
        return flyTime;
    }

    public void SwitchTypeManicen()
    {
        SimpleManicken.SetActive(false);
        ragdollManicken.SetActive(true);
    }

    #region FlyLogics


    void SetAsTriggersCriticalsColliders(bool value)
    {
        for (int i = 0; i < CriticalColliders.Length; i++)
            CriticalColliders[i].isTrigger = value;
    }

    public void TakeCollision(float currentSpeedCar)
    {
        // Detaching from the car lets the body move freely under the launch impulse.
        transform.SetParent(null);
        Body.AddForce(MagicNumbers.GetForceFlyManikin(currentSpeedCar), ForceMode.Impulse);

        // There is a 0.2 s delay before hits count and the critical colliders turn solid. The
        // string must match the method name.
        Invoke("StartWatchHitsAndFly", 0.2f);
    }

    void StartWatchHitsAndFly()
    {
        Sounder.Play3D(ScreamSound, 1, watchCameraPoint.transform, Vector3.zero);
        SetAsTriggersCriticalsColliders(false);
        for (int i = 0; i < hitDetecters.Length; i++)
            hitDetecters[i].HitEvent += HitDetected;

        checkFly = true;
    }


    bool ManikinIsFly()
    {
        bool allFly = true;
        for (int i = 0; i < hitDetecters.Length; i++)
        {
            // The result is true only when every part is airborne; with no detectors it stays
            // true.
            allFly &= hitDetecters[i].IsFly;
        }
        return allFly;
    }

    void HitDetected(string bodyPartHit, Transform hitTransform)
    {
        // Random.Range with ints excludes the upper bound, so any index in the array can come up.
        Sounder.Play3D(HitManikinSounds[UnityEngine.Random.Range(0, HitManikinSounds.Length)], 1, hitTransform, Vector3.zero);
        if (ManikinGetHitEvent != null)
            ManikinGetHitEvent.Invoke(GetScores());
    }

    void LateUpdate()
    {
        if (checkFly && ManikinIsFly())
        {
            flyTime += Time.deltaTime;
            FlyTimeChangedAction.Invoke(flyTime);
        }
        else if(checkFly)
        {
            // Flight ends only once speed drops below 10 and an end listener exists. checkFly then
            // goes false, so the event fires once.
            if (Body.velocity.magnitude < 10 && ManikinEndFlyEvent != null)
            {
                Debug.Log("Velocity: " + Body.velocity.magnitude);
                checkFly = false;
                ManikinEndFlyEvent.Invoke();
            }
        }
    }
    #endregion
}
