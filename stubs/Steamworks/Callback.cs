// Stand-in for Steamworks.NET's Callback<T> registration (Steam is not available here).
using System.Collections.Generic;

namespace Steamworks {
	public sealed class Callback<T> {
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		readonly DispatchDelegate func;

		static Callback() {
			SteamStandIn.CallbacksCleared += () => registered.Clear();
		}

		Callback(DispatchDelegate func) {
			this.func = func;
		}

		/// <summary>
		/// Registrations last until shutdown; Steamworks.NET callbacks can also Unregister or
		/// Dispose.
		/// </summary>
		public static Callback<T> Create(DispatchDelegate func) {
			var c = new Callback<T>(func);
			registered.Add(c);
			return c;
		}

		internal static void Dispatch(T data) {
			foreach (var c in registered.ToArray()) {
				c.func(data);
			}
		}
	}
}
