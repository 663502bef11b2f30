/*
 * Root of a cloud on the desert map (tag "Cloud", a trigger collider, the CS_Cloud as a child).
 * Once activated it drifts with the wind while the map is shown and wraps around inside the map
 * borders. When it reaches the player's party with the glider, it raises OnCloudToGlider, which
 * leads to the glider flight, and moves elsewhere, since it is the cloud being flown into. A map
 * harvester occupies the cloud while sucking it and then sends it to a new spot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CloudMovement : MonoBehaviour {

	public static event Action OnCloudToGlider;

	public float speed = 2f;

	private Vector3 direction;
	/// <summary>
	/// Key holds the minimum x/z corner and Value the maximum; Vector2.y is world z.
	/// </summary>
	private KeyValuePair<Vector2, Vector2> border;
	private IGameMasterModel gmm;

	/// <summary>
	/// Index of the cloud prefab this cloud was made from; stored in the save file.
	/// </summary>
	public int CloudType { get; set; }

	public bool OccupiedByHarvester { get; private set; }

	public void Awake() {
		gmm = GetScripts.GetGameMasterModel();
	}

	public void Activate(Vector3 direction, KeyValuePair<Vector2, Vector2> border) {
		this.direction = direction;
		this.border = border;
	}

	public void FixedUpdate() {
		if (gmm.GameState != GameMasterModel.GameStates.MAP) {
			return;
		}

		Vector3 position = transform.position + direction * speed * Time.fixedDeltaTime;
		position.x = Wrap(position.x, border.Key.x, border.Value.x);
		position.z = Wrap(position.z, border.Key.y, border.Value.y);
		transform.position = position;
	}

	public void OnTriggerEnter(Collider other) {
		if (other.transform.tag == "Player" && gmm.CanSwitchState) {
			if (gmm.GameState == GameMasterModel.GameStates.MAP || gmm.GameState == GameMasterModel.GameStates.TUTORIAL) {
				if (OnCloudToGlider != null) {
					OnCloudToGlider();
				}
				Relocate();
			}
		}
	}

	public void OccupyCloud() {
		OccupiedByHarvester = true;
	}

	/// <summary>
	/// Called once a harvester has sucked the cloud: it reappears elsewhere and is free again.
	/// </summary>
	public void HarvesterTeleport() {
		Relocate();
		OccupiedByHarvester = false;
	}

	/// <summary>
	/// A new spot from the desert's model, away from the player where possible, at the same height.
	/// </summary>
	private void Relocate() {
		GenerateDesertView desert = GetComponentInParent<GenerateDesertView>();
		if (desert == null || desert.Model == null) {
			return;
		}

		Vector3 position = desert.Model.CalculateRandomPosition();
		for (int tries = 0; tries < 10 && !desert.CheckCloudPlayerDistance(position); tries++) {
			position = desert.Model.CalculateRandomPosition();
		}

		position.y = transform.position.y;
		transform.position = position;
	}

	/// <summary>
	/// A cloud leaving one side comes back in on the other; an unset border (min = max) leaves it.
	/// </summary>
	private float Wrap(float value, float min, float max) {
		float size = max - min;
		if (size <= 0) {
			return value;
		}

		if (value < min) {
			value += size;
		} else if (value > max) {
			value -= size;
		}
		return value;
	}
}
