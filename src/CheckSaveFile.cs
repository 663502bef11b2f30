using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static class to check fracture and deadly virus status at the start of each jungle chapter
/// </summary>
public static class CheckSaveFile {
	
	/// <summary>
	/// Fractures the sick.
	/// </summary>
	/// <returns>The unchanged fracture and sickness status.</returns>
	/// <param name="toCheck">To check.</param>
	public static KeyValuePair<bool, bool> FractureSick (KeyValuePair<bool, bool> toCheck) {
		return toCheck;
	}
}
