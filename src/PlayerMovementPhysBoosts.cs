/*
 * Flies the glider in the glider game with its Rigidbody: it keeps gliding forward at baseSpeed,
 * raised by the glider parts' speed boost, and turns left or right while the pointer is held on
 * the left or right half of the screen (not on UI). Bumps (BumpingWithEnemy) and the harvester's
 * pull push it off course; steering brings the velocity back to the flight speed over time.
 * storedVelocity keeps the velocity of the last fixed step, before any impact. The net child is
 * scaled up by the glider's net range.
 */
using UnityEngine;

public class PlayerMovementPhysBoosts : PlayerMovement {

	public float baseSpeed = 20.0f;
	public float turnSpeed = 90.0f;
	public float steering = 2.0f;
	public Transform net;

	public Vector3 storedVelocity;

	private Rigidbody body;
	private float flightSpeed;

	public bool IsTurningLeft { get; private set; }
	public bool IsTurningRight { get; private set; }

	//-------------------------------------------------------------------------------------------------------
	public void Awake () {
		body = GetComponent<Rigidbody> ();
	}

	//-------------------------------------------------------------------------------------------------------
	public void Start () {
		GliderManager gliderManager = GetScripts.GetGameMasterModel ().StatsManager.GliderManager;
		flightSpeed = baseSpeed * (1f + gliderManager.SpeedBoost);

		if (net != null)
			net.localScale = net.localScale * (1f + gliderManager.NetRange);

		body.velocity = transform.forward * flightSpeed;
	}

	//-------------------------------------------------------------------------------------------------------
	public void Update () {
		bool pressed = !isLanding && (Input.GetMouseButton (0) || Input.touchCount > 0)
			&& !GetScripts.GetEventSystem ().IsPointerOverGameObject ();

		IsTurningLeft = pressed && Input.mousePosition.x < Screen.width / 2f;
		IsTurningRight = pressed && Input.mousePosition.x >= Screen.width / 2f;
	}

	//-------------------------------------------------------------------------------------------------------
	public void FixedUpdate () {
		if (isLanding)
			return;

		if (IsTurningLeft)
			transform.Rotate (0f, -turnSpeed * Time.fixedDeltaTime, 0f);
		if (IsTurningRight)
			transform.Rotate (0f, turnSpeed * Time.fixedDeltaTime, 0f);

		// Steers toward level flight along the nose at flight speed and lets a spin die out.
		Vector3 target = transform.forward * flightSpeed;
		body.AddForce ((target - body.velocity) * steering, ForceMode.Acceleration);
		body.angularVelocity = Vector3.Lerp (body.angularVelocity, Vector3.zero, steering * Time.fixedDeltaTime);

		storedVelocity = body.velocity;
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>Pulls the glider along dir (toward a harvester) with the given force.</summary>
	public void HarvesterSucking (Vector3 dir, float force) {
		if (!isLanding)
			body.AddForce (dir * force, ForceMode.Force);
	}

	//-------------------------------------------------------------------------------------------------------
	protected override void StopFlying () {
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.isKinematic = true;
		IsTurningLeft = false;
		IsTurningRight = false;
	}
}
