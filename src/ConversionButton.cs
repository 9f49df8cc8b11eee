/*
 * Animates the object's local scale every frame around a base scale by adding sine or cosine of
 * unscaled time to x and y, so the motion keeps going when Time.timeScale is zero. Awake stores
 * the base scale and picks one update delegate from the serialized button type. Update runs that
 * delegate unless Pause is set.
 */
using UnityEngine;
using System.Linq.Expressions;
using System;

public class ConversionButton : MonoBehaviour
{
	public float speed = 5;

	[Range(0,5)]
	public float rangeForceX = 0.05f;
	[Range(0,5)]
	public float rangeForceY = 0.05f;
	public float SizeDefault = 1.05f;

	[SerializeField]
	TypeConversionButton typeButton;

	Transform mytransform;

	public bool Pause;

	Vector3 ScaleDefault;

	Action myUpdate;
	float newScalex;
	float newScaley;

	void Awake()
	{
		mytransform = transform;
		// A SizeDefault of -1 keeps the scale the object had at Awake. Any other value gives a
		// uniform base scale, for example 1.05 becomes (1.05, 1.05, 1).
		ScaleDefault = SizeDefault == -1 ? transform.localScale : new Vector3(SizeDefault, SizeDefault, 1);
		myUpdate = GetNeedAction();
	}

	Action GetNeedAction()
	{
		switch (typeButton)
		{
			case TypeConversionButton.JellySin:
				return UpdateJellySin;
			case TypeConversionButton.JellyCos:
				return UpdateJellyCos;
			case TypeConversionButton.BallSin:
				return UpdateBallSin;
			case TypeConversionButton.BallCos:
				return UpdateBallCos;
			default:
				// Any other enum value gets a no-op, so the scale stays where it was.
				return () => { };
		}
	}

	void Update()
	{
		if (!Pause)
		{
			myUpdate();
		}
		else
		{
			// Pausing snaps the scale to one, not to ScaleDefault.
			mytransform.localScale = Vector3.one;
		}
	}

	void UpdateJellySin()
	{
		// Jelly mode puts the axes a quarter cycle apart, so one axis stretches while the other
		// shrinks. At time 0, x equals the base and y equals base plus rangeForceY.
		newScalex = ScaleDefault.x + (Mathf.Sin(Time.unscaledTime * speed) * rangeForceX);
		newScaley = ScaleDefault.y + (Mathf.Cos(Time.unscaledTime * speed) * rangeForceY);
		mytransform.localScale = new Vector3(newScalex, newScaley, 1);
	}

	void UpdateJellyCos()
	{
		// These locals shadow the fields, and the result is the same.
		var newScalex = ScaleDefault.x + (Mathf.Cos(Time.unscaledTime * speed) * rangeForceX);
		var newScaley = ScaleDefault.y + (Mathf.Sin(Time.unscaledTime * speed) * rangeForceY);
		mytransform.localScale = new Vector3(newScalex, newScaley,1);
	}

	void UpdateBallSin()
	{
		// Ball mode drives both axes with the same wave, so the object grows and shrinks
		// uniformly.
		newScalex = ScaleDefault.x + (Mathf.Sin(Time.unscaledTime * speed) * rangeForceX);
		newScaley = ScaleDefault.y + (Mathf.Sin(Time.unscaledTime * speed) * rangeForceY);
		mytransform.localScale = new Vector3(newScalex, newScaley, 1);
	}

	void UpdateBallCos()
	{
		newScalex = ScaleDefault.x + (Mathf.Cos(Time.unscaledTime * speed) * rangeForceX);
		newScaley = ScaleDefault.y + (Mathf.Cos(Time.unscaledTime * speed) * rangeForceY);
		mytransform.localScale = new Vector3(newScalex, newScaley, 1);
	}
}
