using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZalnoFen {
	/// <summary>
	/// Runtime asset database. Manage objects in the asset database at runtime.
	/// </summary>
	public class RuntimeAssetDatabase : ScriptableObject, IEnumerable<KeyValuePair<int, UnityEngine.Object>>, ISerializationCallbackReceiver {
		/// Use a hashtable for runtime lookups
		private Dictionary<int, UnityEngine.Object> assetDbById = new Dictionary<int, UnityEngine.Object>();
		/// <summary>
		/// Reverse map kept in step with assetDbById so lookups by object cost the same as lookups
		/// by id.
		/// </summary>
		private Dictionary<UnityEngine.Object, int> assetDbByObject = new Dictionary<UnityEngine.Object, int>();

		/// Serialize as lists
		[HideInInspector]
		[SerializeField]
		private List<int> ids = new List<int>();

		/// <summary>
		/// Kept parallel to ids: objects[i] belongs to ids[i].
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private List<Object> objects = new List<Object>();

		/// <summary>
		/// Ids come from incrementing this, so the first id is 1 and ids are never reused, even
		/// after a reload.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private int lastId;

		/// <summary>
		/// Returns the id of an object.
		/// </summary>
		public int GetObjectId(UnityEngine.Object o){
			// TryGetValue sets id to 0 on a miss, so a missing object returns 0, not -1.
			int id = -1;
			assetDbByObject.TryGetValue(o, out id);
			return id;
		}

		/// <summary>
		/// Returns the object referenced by an id.
		/// </summary>
		public UnityEngine.Object GetObject(int i){
			UnityEngine.Object o = null;
			assetDbById.TryGetValue (i, out o);
			return o;
		}

		/// <summary>
		/// Has an id already been added to the database
		/// </summary>
		public bool HasId(int id){
			return assetDbById.ContainsKey (id);
		}

		/// <summary>
		/// Has an object already been added to the database
		/// </summary>
		public bool HasObject(UnityEngine.Object o){
			return assetDbByObject.ContainsKey (o);
		}

		/// <summary>
		/// Gets a value from the asset database.
		/// </summary>
		/// <value>The object at index i.</value>
		public UnityEngine.Object this[int i]{
			get { return GetObject(i); }
		}

		/// <summary>
		/// Gets the index of a value in the asset database.
		/// </summary>
		/// <value>The index of an object in the db.</value>
		public int this[UnityEngine.Object o]{
			get { return GetObjectId(o); }
		}

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		public IEnumerator<KeyValuePair<int, UnityEngine.Object>> GetEnumerator(){
			return assetDbById.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator(){
			return GetEnumerator();
		}

		/// <summary>
		/// Adds an asset to the database.
		/// </summary>
		/// <param name="o">The asset to add.</param>
		/// <returns>The asset id.</returns>
		/// <remarks>
		/// Internal use only.
		/// </remarks>
		internal int AddObject(UnityEngine.Object o){
			// Adding the same object twice returns -1 and keeps its original id.
			if (HasObject (o)) {
				return -1;
			}
			// Pre-increment: with lastId 0 the first asset gets id 1.
			int id = ++lastId;
			assetDbById[id] = o;
			assetDbByObject[o] = id;
			return id;
		}

		/// <summary>
		/// Callback before serializing.
		/// </summary>
		/// <remarks>
		/// Internal use only.
		/// </remarks>
		public void OnBeforeSerialize(){
			// The lists are rebuilt from the dictionary each time, so they hold only a snapshot
			// for Unity to write.
			ids.Clear ();
			objects.Clear ();
			foreach(KeyValuePair<int,UnityEngine.Object> kv in assetDbById){
				ids.Add (kv.Key);
				objects.Add (kv.Value);
			}
		}

		/// <summary>
		/// Callback after serialization.
		/// </summary>
		/// <remarks>
		/// Internal use only.
		/// </remarks>
		public void OnAfterDeserialize(){
			// Replaces the dictionaries with what the lists held.
			assetDbById = new Dictionary<int, UnityEngine.Object> (ids.Count);
			assetDbByObject = new Dictionary<UnityEngine.Object, int> (ids.Count);
			for(int i = 0; i < ids.Count; i++){
				int id = ids[i];
				UnityEngine.Object o = objects[i];
				assetDbById[id] = o;
				// Two ids with the same object leave the reverse map pointing at the later id.
				assetDbByObject [o] = id;
			}
			// The lists are emptied once loaded; the dictionaries alone hold the data until the
			// next serialize.
			ids.Clear ();
			objects.Clear ();
		}
	}
}
