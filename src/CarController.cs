/*
 * Drives a Rigidbody car through its wheels, softly caps its speed, applies its own drag and runs
 * a timed nitro boost with a camera field-of-view effect. Init must run first: it builds the
 * driven and steered wheel sets, sets wheel mobility and derives the torque and speed limits that
 * FixedUpdate reads on each physics step. Gas comes from SetGasDown or the keyboard axis and
 * steering from ControlLogic, and Drive turns both into wheel torque and steer angles. Nitro is
 * stored as remaining seconds that a tween drains and writes back, so releasing and pressing again
 * resumes the leftover amount.
 */
using DG.Tweening;
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarController : MonoBehaviour
{
    public enum TypePrivod
    {
        Forward,
        Back,
        Full,
    }


    private Rigidbody rb;

    [Header("Тип привода")]
    [SerializeField]
    private TypePrivod typePrivod;
    [Header("Какие колеса поворачиваются")]
    [SerializeField]
    private TypePrivod typeRotateWheels;

    [Header("Передние колеса")]
    [SerializeField]
    private Wheel forwardLeftWheel;
    [SerializeField]
    private Wheel forwardRighttWheel;
    [Header("Задние колеса")]
    [SerializeField]
    private Wheel backLeftWheel;
    [SerializeField]
    private Wheel backRighttWheel;

    [SerializeField]
    private Vector3 Drag;

    #region glass

    [Header("Стекло")]
    [SerializeField]
    private GameObject glassParticle;
    [SerializeField]
    private Renderer glass;
    [SerializeField]
    private Material glassMaterial;
    [SerializeField]
    private SoundName glassSound;

    #endregion

    #region engine properties

    [Header("Двигатель")]
    [SerializeField]
    private EngineSound EngineSound;

    #endregion

    [Header("Другое")]
    [SerializeField]
    private SoundName[] HitCarSounds;
    /// <summary>
    /// Базовые параметры авто
    /// </summary>
    [Header("Базовые параметры авто")]
    /// <summary>
    /// Множитель ускорения
    /// </summary>
    [SerializeField]
    private float mulBoost = 5f;
    /// <summary>
    /// Максимальный угол поворота
    /// </summary>
    [SerializeField]
    private float maxSteerAngle = 25f;

    /// <summary>
    /// Сколько нитро всего по времени
    /// </summary>
    private float fullNitroTime = 2f;


    private float steerAngle;
    private float maxTorque;
    private float maxSpeed;
    private float fullMaxSpeed;

    /// <summary>
    /// Recomputed on each physics step from the Rigidbody velocity; compared against maxSpeed and
    /// divided by fullMaxSpeed for the engine pitch.
    /// </summary>
    private float _currentSpeed;

    /// <summary>
    /// Throttle that scales motor torque. It is set by SetGasDown or by keyboard input in
    /// FixedUpdate.
    /// </summary>
    private float gasPressed;


    private float nowNitroTime;
    /// <summary>
    /// Non-null only while a boost runs, so FixedUpdate uses it as the boost flag.
    /// </summary>
    private Tweener NitroTweener;
    private Tweener NitroEffectTweener;
    private Camera nitroCamera;

    private Wheel[] wheels;
    private Wheel[] rotateWheels;

    #region Properties

    public float currentSpeed
    {
        get
        {
            return _currentSpeed;
        }
    }

    #endregion

    public void Init(float nowMaxSpeed, float maxSpeedTotal, float nitroTime, float mobility)
    {
        rb = GetComponent<Rigidbody>();

        InitAllWheels();
        wheels = GetPrivodWheels(typePrivod);
        rotateWheels = GetPrivodWheels(typeRotateWheels);


        var fullWheelsPrivod = GetPrivodWheels(TypePrivod.Full);
        for (int i = 0; i < fullWheelsPrivod.Length; i++)
        {
            // Maps a mobility percent onto 1 to 10: 0 gives 1, 50 gives 5.5 and 100 gives 10. It
            // is applied to all four wheels whatever the drive type.
            fullWheelsPrivod[i].SetMoility(((mobility / 100f) * 9f) + 1f);
        }

        maxSpeed = nowMaxSpeed;

        // e.g. maxSpeed 100 with mulBoost 5 gives 50000.
        maxTorque = maxSpeed * mulBoost * 100f;

        fullMaxSpeed = maxSpeedTotal;

        fullNitroTime = nitroTime;
        nowNitroTime = fullNitroTime;
    }

    private void FixedUpdate()
    {
        // Converts Rigidbody speed with fixed factors; a speed equal to fullMaxSpeed gives pitch
        // input 1.
        _currentSpeed = rb.velocity.magnitude * 0.092f * MagicNumbers.KMPH;
        EngineSound.SpeedChanged(_currentSpeed / fullMaxSpeed);

        // Soft limiter: with at least half gas, above maxSpeed and no boost, velocity loses 1% per
        // physics step instead of being clamped.
        if (gasPressed >= .5f && _currentSpeed > maxSpeed && NitroTweener == null)
        {
            rb.velocity *= .99f;
        }
        // During a boost, velocity grows 0.3% per step until it reaches 1.5 times maxSpeed, and
        // after that it is left unchanged.
        if (NitroTweener != null)
        {
            if (_currentSpeed >= (maxSpeed * 1.5f))
            {
                rb.velocity *= 1f;
            }
            else
            {
                rb.velocity *= 1.003f;
            }
        }

        Drive();

        // Forward keyboard input overrides the gas value; without it gasPressed keeps what
        // SetGasDown last set.
        if (Input.GetAxis("Vertical") > 0f)
        {
            gasPressed = ControlLogic.GetGasInputAccess(Mathf.Abs(Input.GetAxis("Vertical")) > 0f);
        }

        // Drag opposes horizontal motion on x and z by a fixed amount per second, never past rest,
        // and on y only while moving up, so falling is never slowed.
        Vector3 dragSpped = new Vector3(Mathf.Sign(-rb.velocity.x) * Drag.x, rb.velocity.y >= 0f ? -Drag.y : 0, Mathf.Sign(-rb.velocity.z) * Drag.z) * Time.fixedDeltaTime;
        // Clamped so that one step of drag can stop the car on that axis but not reverse it.
        if (Mathf.Abs(dragSpped.x) > Mathf.Abs(rb.velocity.x))
            dragSpped.x = -rb.velocity.x;
        if (Mathf.Abs(dragSpped.z) > Mathf.Abs(rb.velocity.z))
            dragSpped.z = -rb.velocity.z;
        rb.velocity += dragSpped;
    }

    #region nitroEffect

    public float GetGlassPositionAxisZ
    {
        get
        {
            if (glass != null)
                return glass.transform.position.z;
            return 0f;
        }
    }

    public void SetCameraForNitroEffect(Camera camera)
    {
        nitroCamera = camera;
    }

    public void SetGasDown(float gas)
    {
        gasPressed = gas;
    }

    public void SetNitroDown(bool pressed, Action<float> SetFillAmountCallBack)
    {
        // Once the nitro is drained, neither presses nor releases do anything.
        if (nowNitroTime <= 0f)
            return;
        if (pressed && gasPressed > 0f)
        {
            EngineSound.NitroStart();
            // Tweens the remaining fraction to 0 over the remaining seconds, so a full bar always
            // drains in fullNitroTime. E.g. with a full time of 2 s and 0.5 s left, it runs from
            // 0.25 to 0 in 0.5 s. Each step writes the time back and passes the fraction to the
            // callback for the UI.
            NitroTweener = DOVirtual.Float(nowNitroTime / fullNitroTime, 0f, nowNitroTime, value =>
            {
                nowNitroTime = value * fullNitroTime;
                SetFillAmountCallBack(value);
            })
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // Running out ends the boost the same way a release does.
                    EngineSound.NitroStop();
                    NitroTweener = null;
                    StopNitroEffect();
                });
            StartNitroEffect();
        }
        else
        {
            EngineSound.NitroStop();

            NitroTweener.Kill();
            NitroTweener = null;

            StopNitroEffect();
        }
    }
    public void StartNitroEffect()
    {
        // Killing first keeps a running widen or narrow tween from fighting the new one over the
        // field of view.
        NitroEffectTweener.Kill();
        // Widens the field of view to 90 over fieldOfView / 90 seconds, e.g. about 0.89 s from 80;
        // SetUpdate(true) keeps this speed when Time.timeScale changes. The overlay value 1 - (90
        // - fov) / 10 is 0 at 80 and 1 at 90, e.g. 0.5 at 85.
        NitroEffectTweener = DOVirtual.Float(nitroCamera.fieldOfView, 90f, nitroCamera.fieldOfView / 90f * 1f, value =>
        {
            nitroCamera.fieldOfView = value;
            GameUIController.current.nitroEffect.SetNitroEffect(1f - (90f - nitroCamera.fieldOfView) / 10f);
        }).SetEase(Ease.Linear).SetUpdate(true);
    }
    public void StopNitroEffect()
    {
        NitroEffectTweener.Kill();
        // Returns to 80 in half the time the widening takes, e.g. 0.5 s from 90.
        NitroEffectTweener = DOVirtual.Float(nitroCamera.fieldOfView, 80f, nitroCamera.fieldOfView / 90f * .5f, value =>
        {
            nitroCamera.fieldOfView = value;
            GameUIController.current.nitroEffect.SetNitroEffect(1f - (90f - nitroCamera.fieldOfView) / 10f);
        }).SetEase(Ease.Linear).SetUpdate(true);
    }

    #endregion

    public void BeatGlass()
    {
        if (glass != null)
        {
            Material mat = null;
            // Finds the slot by shared material name, then takes glass.materials, which gives a
            // per-renderer instance so only this car's glass fades. If several slots match, the
            // last one wins.
            for (int i = 0; i < glass.sharedMaterials.Length; i++)
            {
                if (glass.sharedMaterials[i].name == glassMaterial.name)
                {
                    mat = glass.materials[i];
                }
            }
            if (mat != null)
            {
                // Fades the alpha to 0 over 0.2 s.
                mat.DOFade(0, .2f);
            }
            Sounder.Play3D(glassSound, 1f, glass.transform, Vector3.zero);
            glassParticle.SetActive(true);
        }
    }

    #region move car
    private void Drive()
    {
        steerAngle = ControlLogic.GetSteerAngle();

        for (int i = 0; i < wheels.Length; i++)
        {
            // Each driven wheel gets the full torque scaled by gas, not a share of it.
            wheels[i].motorTorque = maxTorque * gasPressed;
        }
        for (int i = 0; i < rotateWheels.Length; i++)
        {
            // e.g. a steering input of 0.5 with maxSteerAngle 25 turns the steered wheels 12.5
            // degrees.
            rotateWheels[i].steerAngle = maxSteerAngle * steerAngle;
        }
    }
    #endregion
    #region HitLogic

    //устанавливает и добавляет мощности попадания
    private void OnCollisionEnter(Collision body)
    {
        if (body.transform.CompareTag(MagicNumbers.TagManikin))
        {
            // Hitting the manikin applies the opposite of the contact impulse to the car.
            rb.AddForce(body.impulse * (-1), ForceMode.Impulse);
            Debug.Log(rb.velocity + " " + body.relativeVelocity + " " + body.impulse);
        }
        else
        {
            // Any other hit plays a random car-hit sound at the first contact point.
            PlayDamageSound(body.contacts[0].point);
        }
    }

    private void PlayDamageSound(Vector3 point)
    {
        // The contact point is converted into car-local space and passed as an offset from the
        // car's transform.
        Sounder.Play3D(HitCarSounds[UnityEngine.Random.Range(0, HitCarSounds.Length)], 1f, transform, transform.InverseTransformPoint(point));
    }

    #endregion

    #region WheelCalibration

    private void InitAllWheels()
    {
        forwardLeftWheel.Init();
        forwardRighttWheel.Init();
        backLeftWheel.Init();
        backRighttWheel.Init();
    }
    private Wheel[] GetPrivodWheels(TypePrivod value)
    {
        // A value outside the three enum members leaves the result null.
        Wheel[] wheels = null;
        switch (value)
        {
            case TypePrivod.Forward:
                wheels = new Wheel[2] { forwardLeftWheel, forwardRighttWheel };
                break;
            case TypePrivod.Back:
                wheels = new Wheel[2] { backLeftWheel, backRighttWheel };
                break;
            case TypePrivod.Full:
                wheels = new Wheel[4] { forwardLeftWheel, forwardRighttWheel, backLeftWheel, backRighttWheel };
                break;
        }
        return wheels;
    }
    #endregion

}
