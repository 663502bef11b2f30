using UnityEngine;

/// <summary>
/// Static class to load a particular AStar grid graph on runtime
/// </summary>
public static class GraphLoader {

	/// <summary>
	/// Loads the graph.
	/// </summary>
	/// <param name="filePath">File path.</param>
	public static void LoadGraph (string filePath) {
		WWW www = new WWW (filePath);
		
		// Wait until its done
		while (!www.isDone) {}
		
		if (www.error != null) {
			Debug.LogError ("Path loading error");
			return;
		}
		
		byte[] bytes = www.bytes;
		AstarPath.active.astarData.DeserializeGraphs (bytes);
		
		// Scan the new graph
		AstarPath.active.Scan ();
	}
}
