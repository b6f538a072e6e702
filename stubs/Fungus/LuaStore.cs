// Stand-in for Fungus's LuaStore (base of the project's Lua-backed key/value store; Fungus is not available here).
using UnityEngine;

namespace Fungus {
	public class LuaStore : MonoBehaviour {
		/// <summary>Sets the store up; the deriving store calls it and extends it.</summary>
		protected virtual bool Init() {
			return true;
		}
	}
}
