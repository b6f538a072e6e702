// Stand-in for UnityEngine.Time (the Unity engine is not available here): simulated time advanced by Engine frames.
namespace UnityEngine {
	public static class Time {
		static float scale = 1f;

		public static float timeScale {
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		public static float deltaTime { get { return Engine.FrameStep * scale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; internal set; }

		internal static void BeginFrame() {
			time += deltaTime;
			realtimeSinceStartup += unscaledDeltaTime;
		}

		internal static void ResetTime() {
			scale = 1f;
			time = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
