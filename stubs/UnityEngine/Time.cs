// Stand-in for UnityEngine.Time: the clock of the Host's frame loop. Each frame is one fixed step
// (fixedDeltaTime, 0.02 s, scaled by timeScale); time is the time at the start of the frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		public static float time { get { return (float)now; } }

		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			now = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
