/*
 * Each frame copies six tracked transforms into the first six LineRenderer points. It converts
 * their world positions into this object's local space, so the line follows them while its points
 * stay in local coordinates.
 */
using UnityEngine;

public class GliderLineRenderer_Flight : MonoBehaviour {

	public Transform point01;
	public Transform point02;
	public Transform point03;
	public Transform point04;
	public Transform point05;
	public Transform point06;

	LineRenderer lineRenderer;

	public void Awake() {
		lineRenderer = GetComponent<LineRenderer>();
	}

	public void Update() {
		lineRenderer.SetPosition (0, transform.InverseTransformPoint(point01.position));
		lineRenderer.SetPosition (1, transform.InverseTransformPoint(point02.position));
		lineRenderer.SetPosition (2, transform.InverseTransformPoint(point03.position));
		lineRenderer.SetPosition (3, transform.InverseTransformPoint(point04.position));
		lineRenderer.SetPosition (4, transform.InverseTransformPoint(point05.position));
		lineRenderer.SetPosition (5, transform.InverseTransformPoint(point06.position));
	}
}
