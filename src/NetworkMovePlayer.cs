/*
 * Drives the local player's light cycle from head orientation. Each frame it moves along the
 * horizontal look direction, going faster when looking down. It turns the cycle model to face that
 * way, feeds the yaw change into the bank animation, and bends the engine pitch from banking and
 * speed. Without a VR headset, the camera's grandparent transform supplies the head rotation.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.VR;

public class NetworkMovePlayer : NetworkBehaviour
{
	[SerializeField]
	private Transform myCamera;
	[SerializeField]
	private Transform lightCycle;
	[SerializeField]
	private Animator cycleBody;
	[SerializeField]
	private AudioSource engineAudio;
	private Transform cameraRotator;
	private Quaternion headRotation;
	private float speed;
	[HideInInspector]
	public float baseSpeed = 10f;
	private float lastY;
	private float deltaY;
	private float turnDelta;
	private float speedDelta;
	private float deltaSpeed = 2f;
	[HideInInspector]
	public Vector3 vectorDirection;
	[HideInInspector]
	public Vector3 forwardDirection;
	private float minYaw = -0.2f;
	private float maxYaw = 0.1f;
	private float basePitch = 1f;
	private float deltaPitch = 0.3f;
	private float animThreshold = 5.5f;

	void Start()
	{		
		// Not using the headset
		if (VRSettings.loadedDeviceName == string.Empty)
		{
			cameraRotator = myCamera.parent.parent;
		}

		// Each two levels add 1 percent: level 5 gives floor(2.5) = 2, so a baseSpeed of 10
		// becomes 10.2.
		baseSpeed *= 1 + (float)(Math.Floor(GameManager.gameManager.level / 2f) * 0.01f);
		lastY = lightCycle.eulerAngles.y;
	}

	void Update()
	{
		if (!isLocalPlayer)
		{
			return;
		}

		MoveForward();
		RotateCycle();
		BankCycle();
		EngineNoise();
	}

	void MoveForward()
	{
		if (VRSettings.loadedDeviceName == string.Empty)
		{
			headRotation = cameraRotator.localRotation;
		}
		else
		{
			headRotation = InputTracking.GetLocalRotation(VRNode.Head);
		}

		vectorDirection = headRotation * Vector3.forward;
		// Speed is read from the pitch before y is zeroed. Flattening and renormalizing the vector
		// afterward keeps the pitch from changing the direction's length.
		speed = baseSpeed + UpdateSpeed(vectorDirection.y);
		vectorDirection.y = 0f;
		vectorDirection = vectorDirection / vectorDirection.magnitude;

		transform.Translate(vectorDirection * speed * Time.deltaTime);
	}

	void RotateCycle()
	{
		forwardDirection = headRotation * transform.forward;
		forwardDirection.y = 0f;
		lightCycle.rotation = Quaternion.LookRotation(forwardDirection);
	}

	void BankCycle()
	{		
		deltaY = lightCycle.eulerAngles.y - lastY;

		// Wraps across the 0/360 boundary: turning from 359 to 1 gives -358, which is corrected to
		// +2.
		if (Mathf.Abs(deltaY) > 180f)
		{
			deltaY -= Mathf.Sign(deltaY) * 360f;
		}

		deltaY = Mathf.Clamp(deltaY, -animThreshold, animThreshold);
		cycleBody.SetFloat("Blend", deltaY, 0.6f, Time.deltaTime);
		lastY = lightCycle.eulerAngles.y;
	}

	void EngineNoise()
	{
		turnDelta = -deltaPitch * Mathf.Abs((cycleBody.GetFloat("Blend")) / animThreshold);
		speedDelta = deltaPitch * (speed - baseSpeed) / deltaSpeed;
		engineAudio.pitch = basePitch + Mathf.Clamp(turnDelta * 3f + speedDelta, -deltaPitch, deltaPitch);
	}

	/// <summary>
	/// Maps y, clamped to [-0.2, 0.1], to a bonus from 2 down to 0: y = -0.05 gives -(-0.15) / 0.3
	/// * 2 = 1.
	/// </summary>
	private float UpdateSpeed(float y)
	{
		y = Mathf.Clamp(y, minYaw, maxYaw);
		return -(y - maxYaw) / (maxYaw - minYaw) * deltaSpeed;
	}
}
