/*
 * Runs in edit and play mode; on Awake it walks its own transform hierarchy depth-first, calling
 * Initialize on each PFUniqueId found.
 */
using UnityEngine;

namespace ZalnoFen.Serialization {
	[ExecuteInEditMode]
	public class PFPrefabSerializer : MonoBehaviour {
		// Use this for initialization
		protected virtual void Awake () {
			EnsureHierarchy ();
		}
		
		protected virtual void Start () {
		}

		protected virtual void Update () {
		}

		private void EnsureHierarchy(){
			EnsureVisit (transform);
		}

		private void EnsureVisit(Transform transform){
			PFUniqueId id = transform.GetComponent<PFUniqueId> ();
			// Children of a transform without PFUniqueId are not visited, even when they carry
			// one.
			if (id) {
				id.Initialize ();
				foreach(Transform child in transform){
					EnsureVisit (child);
				}
			}
		}
	}
}
