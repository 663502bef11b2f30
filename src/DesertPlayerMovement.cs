using UnityEngine;
using Pathfinding;

/// <summary>
/// Derived class used to handle player movement and gives waypoint and animation feedback
/// </summary>
public class DesertPlayerMovement : AStarController {
	public bool isWalking;
	private bool isScouting;
	private float speedBuff;
	
	public Animator myAnimation;
	[System.NonSerialized]
	public GameObject targetMarker;
	[System.NonSerialized]
	public Vector3 targetMarkerPos;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake () {
		Setup ();
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public virtual void OnEnable () {
		SetWalking (false);
		
		speedBuff = gameMasterModel.StatsManager.SpeedImpact * 300 / 100;
		gameMasterModel.StatsManager.SpeedChanged += ChangeSpeed;
		
		ScoutBirdView.OnCanStartScan += OnSetScouting;
		
		SetMarkerActive (false);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public virtual void OnDisable () {
		gameMasterModel.StatsManager.SpeedChanged -= ChangeSpeed;
		
		ScoutBirdView.OnCanStartScan -= OnSetScouting;
	}
	
	/// <summary>
	/// Handles the game state changes from MAP and TUTORIAL to everything else
	/// </summary>
	/// <param name="newState">New state.</param>
	public override void HandleGameStateAll (GameMasterModel.GameStates newState) {
		
		if (newState == GameMasterModel.GameStates.MAP ||
		    newState == GameMasterModel.GameStates.TUTORIAL) {
			canAct = true;
			
			return;
		}
		
		canAct = false;
		SetMarkerActive (false);
		StopWalking ();
		seeker.ReleaseClaimedPath();
	}
	
	//Automatically called when path is calculates
	public virtual void OnPathComplete(Path p) {
		if (!p.error) {
			path = p;
			//Reset the waypoint counter
			currentWaypoint = 0;
			
			//Start walking animation
			SetWalking (true);
			
			//Calcultae current speed modification
			CalculateSpeed ();
		}
	}
	
	/// <summary>
	/// Calculates the move speed.
	/// </summary>
	public void CalculateSpeed () {
		// Calculate speed with modifications
		speed = 300;
		speed += speedBuff;
		
		if (gameMasterModel.StatsManager.HasFracture ()) {
			speed -= 120;
		}
	}
	
	/// <summary>
	/// Changes the speed.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	public void ChangeSpeed (System.Object sender, FloatEventArgs args) {
		speedBuff += args.MyFloat * 300 / 100;
		CalculateSpeed ();
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="targetPoint">Target point.</param>
	public void SetPosition (Vector3 targetPoint) {
		if (canAct &&
		    !isScouting) {
			Vector3 target = new Vector3 (targetPoint.x, transform.position.y, targetPoint.z);
			seeker.StartPath (transform.position, target, OnPathComplete);
		}
	}
	
	/// <summary>
	/// Fixeds the update.
	/// </summary>
	public virtual void FixedUpdate () {
		
		if (canAct &&
		    !isScouting) {
			//Stop if we havent calculated a path yet
			if (path == null) {
				return;
			}
			
			//We are done - stop ;)
			if (currentWaypoint >= path.vectorPath.Count) {
				StopWalking ();
				return;
			}
			
			Move ();
		}
		else if (isWalking) {
			SetWalking (false);
			
			gameMasterModel.StatsManager.WaterManager.StopWalking ();
		}
	}
	
	/// <summary>
	/// Stops the walking.
	/// </summary>
	public virtual void StopWalking () {
		StopMoving ();
		SetWalking (false);
		path = null;
	}
	
	/// <summary>
	/// Sets the walking.
	/// </summary>
	/// <param name="walking">If set to <c>true</c> walking.</param>
	public void SetWalking (bool walking) {
		isWalking = walking;
		
		if (myAnimation != null) {
			myAnimation.SetBool ("isWalking", walking);
		}
	}
	
	/// <summary>
	/// Sets the marker active.
	/// </summary>
	/// <param name="setActive">If set to <c>true</c> set active.</param>
	public void SetMarkerActive (bool setActive) {
		if (targetMarker == null) {
			targetMarker = GameObject.Find ("TargetMarker");
		}
		
		//Change marker visibility
		if (targetMarker.renderer.enabled != setActive) {
			targetMarker.renderer.enabled = setActive;
		}
	}
	
	private void OnSetScouting (System.Object sender, BoolEventArgs boolEventArgs) {
		isScouting = !boolEventArgs.myBool;
		
		if (isScouting) {
			StopWalking ();
		}
	}
}
