/*
 * Moves the human cycle in the direction the head or camera rig faces, with pitch controlling
 * speed. Unless Fire1 is held, it also turns and banks the cycle model to match. Escape opens the
 * pause canvas, and engine pitch follows banking and speed. MoveDisc reads forwardDirection to aim
 * the player's disc.
 */
using UnityEngine;


public class MovePlayer : GridPlayerComponent {
	[SerializeField]
	GameObject pauseCanvas;
	[SerializeField]
	Transform myCamera;
	[SerializeField]
	Transform lightCycle;
	[SerializeField]
	Animator cycleBody;
	[SerializeField]
	AudioSource engineAudio;

	[HideInInspector]
	public Vector3 vectorDirection;
	[HideInInspector]
	public Vector3 forwardDirection;
	[HideInInspector]
	public float baseSpeed = 12f;

	Quaternion headRotation;
	Transform cameraRotator;

	float speed;
	float lastY;
	float deltaY;
	float turnDelta;
	float speedDelta;

	float deltaSpeed = 3;
	float minYaw = -.2f;
	float maxYaw = .1f;
	float basePitch = 1;
	float deltaPitch = .3f;
	float animThreshold = 5.5f;


	void Start () {
		if (UnityEngine.VR.VRSettings.loadedDeviceName == string.Empty) {
			cameraRotator = myCamera.parent.parent;
		}

		if (!GameManager.gameManager.isCasual) {
			baseSpeed += 3;
			deltaSpeed += 2;
		}

		baseSpeed *= (1 + (float)System.Math.Floor(GameManager.gameManager.level/2f) * .01f);

		lastY = lightCycle.eulerAngles.y;
	}

	void Update () {
		if (RoundController.roundController.isPaused) {
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			pauseCanvas.SetActive(true);
		}

		MoveForward();

		if (!Input.GetButton("Fire1")) {
			RotateCycle();
			BankCycle();
		}

		EngineNoise();
	}

	void MoveForward() {
		if (UnityEngine.VR.VRSettings.loadedDeviceName == string.Empty) {
			headRotation = cameraRotator.localRotation;
		} else {
			headRotation = UnityEngine.VR.InputTracking.GetLocalRotation(UnityEngine.VR.VRNode.Head);
		}

		vectorDirection = headRotation * Vector3.forward;
		
		// UpdateSpeed uses the look direction's vertical part before it is flattened, so looking
		// down speeds the cycle up.
		speed = baseSpeed + UpdateSpeed(vectorDirection.y);
		vectorDirection.y = 0;
		vectorDirection /= vectorDirection.magnitude;

		transform.Translate(vectorDirection * speed * Time.deltaTime);
	}

	void RotateCycle() {
		forwardDirection = headRotation * transform.forward;
		forwardDirection.y = 0;
		lightCycle.rotation = Quaternion.LookRotation(forwardDirection);
	}


	void BankCycle() {	
		deltaY = lightCycle.eulerAngles.y - lastY;

		// Wraps the yaw change across 0/360: turning from 359 to 1 gives -358, which is corrected
		// to 2.
		if (Mathf.Abs(deltaY) > 180) {
			deltaY -= Mathf.Sign(deltaY) * 360f;
		}

		deltaY = Mathf.Clamp(deltaY, -animThreshold, animThreshold);	

		cycleBody.SetFloat("Blend", deltaY, .6f, Time.deltaTime);

		lastY = lightCycle.eulerAngles.y;
	}

	void EngineNoise() {
		turnDelta = -deltaPitch * Mathf.Abs(cycleBody.GetFloat("Blend") / animThreshold);
		speedDelta = deltaPitch * (speed - baseSpeed) / (deltaSpeed);
		// Banking lowers pitch and extra speed raises it, limited to 0.7..1.3; a full bank alone
		// gives 3 * -0.3 = -0.9, which is clamped to -0.3.
		engineAudio.pitch = basePitch + Mathf.Clamp(((turnDelta * 3f) + speedDelta), -deltaPitch, deltaPitch);
	}
		
	float UpdateSpeed(float y) {
		y = Mathf.Clamp(y, minYaw, maxYaw);
		// Maps y from 0.1 down to -0.2 onto 0..deltaSpeed, so y = 0 gives 0.1 / 0.3 * 3 = 1 extra
		// unit of speed in casual mode.
		return -(y - maxYaw)/(maxYaw - minYaw) * deltaSpeed;
	}
}
