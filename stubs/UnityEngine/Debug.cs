// Stand-in for UnityEngine.Debug (the Unity engine is not available here): writes to the console.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("[warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[warning] ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("[warning] ", string.Format(format, args)); }
		public static void LogError(object message) { Write("[error] ", message); }
		public static void LogError(object message, Object context) { Write("[error] ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("[error] ", exception); }
		public static void LogException(Exception exception, Object context) { Write("[error] ", exception); }

		/// <summary>
		/// All levels go to standard output and the context argument is dropped; Unity writes to
		/// its console and links each entry to the context object.
		/// </summary>
		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
	}
}
