/*
 * Drives a border patrol over A* paths between random targets from its model. It only acts while
 * the game is in MAP state. When a new target lies more than 45° off its heading, the patrol first
 * rotates in place toward it. During that turn the child model swings sideways along a sine curve.
 * Reaching the end of a path immediately requests the next target, so roaming never stops on its
 * own.
 */
using UnityEngine;
using System.Collections.Generic;

public class BorderPatrolView : AStarController {
	/// <summary>
	/// True means turning right, which is a positive rotation about Y.
	/// </summary>
	private bool leftright = true;
	private bool turnmode = false;
	private Vector3 targetPosition;
	private Vector3 targetVector;
	private float angularSpeed = 25f;
	private float hardcoreAngle = 5f;
	private float angleBetweenTargets;

	/// <summary>
	/// The model's local z swings between standardOffset ± maxminOffset, so from 0 to 4 with these
	/// values.
	/// </summary>
	private float maxminOffset = 2.0f;
	private float standardOffset = 2f;
	private float modelOffset = 2f;
	private float amplitude = 0.75f;

	private bool zweiPunkt = false;
	public Transform modelTransform;
	private int framestart = 0;
	
	private bool isMoving;

	public BorderPatrolModel Model { get; private set; }
	
	
	public void Awake() {
		Setup();
	}
	
	public void StartRoaming(KeyValuePair<Vector2, Vector2> borders) {
		// This must run before FixedUpdate reaches StartPathToTarget, which dereferences Model.
		Model = new BorderPatrolModel(this, gameMasterModel, borders);
		if (gameMasterModel.GameState == GameMasterModel.GameStates.MAP) {
			canAct = true;
		} else {
			canAct = false;
		}
		StartPathToTarget();
	}

	public override void OnDestroy() {
		base.OnDestroy();
		Model = null;
	}

	public override void HandleGameStateAll(GameMasterModel.GameStates newState) {
		if (newState == GameMasterModel.GameStates.MAP) {
			canAct = true;
		} else {
			canAct = false;
		}
	}
	
	public void StartPathToTarget() {
		targetPosition = Model.CalculateNextTarget();
		targetPosition.y = transform.position.y;

		targetVector = targetPosition-transform.position;
		// This overwrites the field's initial 5. The same 45° is both the trigger for turning in
		// place and the threshold that ends the turn.
		hardcoreAngle = 45f;
		angleBetweenTargets = Vector3.Angle(transform.forward, targetVector);
		if (angleBetweenTargets > hardcoreAngle) {
			// Compares distances from points one unit to the right and left. If the right point is
			// nearer the target, the patrol turns right.
			if (Vector3.SqrMagnitude(targetPosition- (transform.position + transform.right)) < Vector3.SqrMagnitude(targetPosition- (transform.position - transform.right))) {
				leftright = true;
			} else {
				leftright = false;
			}
			// The sine phase counts frames from here, so the swing starts at the rest offset.
			framestart = Time.frameCount;
			zweiPunkt = true;
			turnmode = true;
			print(angleBetweenTargets);
		} else {
			StartPath(transform.TransformPoint(GetCenter()), targetPosition, OnPathComplete, 2);
		}

	}
	
	public void StartDeportation() {
		if (canAct) {
			Model.StartDeportation();
		}
	}

	public void OnTriggerEnter(Collider other) {
		if (other.tag == "Player")
			StartDeportation();
	}
	
	public void FixedUpdate() {

		if (!canAct) {
			if(isMoving) {
				StopMoving();
				isMoving = false;
			}
			return;
		}

		if (!turnmode) {
			if(zweiPunkt) {

				// The phase advances 2π·amplitude·fixedDeltaTime per frame. With amplitude 0.75
				// and a 0.02 s step, that is 0.015 cycles per frame, so a half swing takes about
				// 33 frames.
				float sinusEquation = standardOffset + maxminOffset * Mathf.Sin((Time.frameCount - framestart) * 2f*Mathf.PI * (amplitude * Time.fixedDeltaTime));
				modelTransform.localPosition = new Vector3(modelTransform.localPosition.x, modelTransform.localPosition.y, sinusEquation);
				// This only runs after the turn has finished, so the swing stops at the next pass
				// near the rest offset, and the model is snapped back exactly.
				if(sinusEquation < standardOffset + 0.05f && sinusEquation > standardOffset - 0.05f) {
					zweiPunkt = false;
					modelTransform.localPosition = new Vector3(modelTransform.localPosition.x, modelTransform.localPosition.y, standardOffset);
				}
			}
			
			if(path == null) {
				return;
			}
			
			// Once the path is exhausted, movement stops and a new target is requested, which may
			// start another in-place turn. The old path is dropped, so the patrol waits for the answer.
			if(currentWaypoint >= path.vectorPath.Count) {
				StopMoving();
				path = null;
				StartPathToTarget();
				return;
			}
			
			Move();
		} else {
			if(leftright) {
				transform.Rotate(0f, angularSpeed * Time.fixedDeltaTime, 0f);
			} else {
				transform.Rotate(0f, -angularSpeed * Time.fixedDeltaTime, 0f);
			}
			
			if(zweiPunkt) {
				float sinusEquation = standardOffset + maxminOffset * Mathf.Sin((Time.frameCount - framestart) * 2f*Mathf.PI * (amplitude * Time.fixedDeltaTime));
				modelTransform.localPosition = new Vector3(modelTransform.localPosition.x, modelTransform.localPosition.y, sinusEquation);
			}
			
			angleBetweenTargets = Vector3.Angle(transform.forward, targetVector);

			// The turn continues each step until the heading is within 45°, and only then is the
			// path requested.
			if(angleBetweenTargets < hardcoreAngle) {
				turnmode = false;
				StartPath(transform.TransformPoint(GetCenter()), targetPosition, OnPathComplete, 2);
			}
		}
		
	}
	
	public override void Move() {
		base.Move();
		isMoving = true;
	}
}
