/*
 * Runs coroutines for plain classes such as JsonGetter. current creates the runner on its own
 * object the first time it is asked for, and again if that object has been destroyed, so it is
 * there even while the scene's first Awake calls run.
 */
using System.Collections;
using UnityEngine;

public class CoroutineRunner : MonoBehaviour {

	private static CoroutineRunner instance;

	public static CoroutineRunner current {
		get {
			if (instance == null) {
				instance = new GameObject("CoroutineRunner").AddComponent<CoroutineRunner>();
			}
			return instance;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public Coroutine ExecRoutine(IEnumerator routine) {
		return StartCoroutine(routine);
	}
}
