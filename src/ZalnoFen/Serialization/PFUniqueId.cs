/*
 * Keeps a static registry from a guid string to the component that holds it, and saves or loads
 * the GameObject plus a chosen list of its components through ES2Type serializers. Each part is
 * written under a tag made from the guid and the part's runtime type, and Read resolves the same
 * parts in the same order, so it finds the data Write stored. Awake calls Initialize, which
 * registers the instance. OnDestroy calls Disable, which unregisters it. Because of
 * ExecuteInEditMode, both also run in the editor.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ZalnoFen.Serialization
{
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class PFUniqueId : MonoBehaviour
    {
        /// <summary>
        /// Entries may include components Unity has destroyed; they compare equal to null until
        /// ClearDeadIds or their own Disable removes them.
        /// </summary>
        public static ICollection<PFUniqueId> UniqueIds {
            get { return uniqueIds.Values; }
        }

        public static void ClearDeadIds()
        {
            // The keys are copied first, because removing from a Dictionary while enumerating its
            // own Keys throws InvalidOperationException.
            List<string> keys = new List<string>(uniqueIds.Keys);

            foreach( string s in keys )
            {
                // Unity's overloaded == makes a destroyed component equal null even though the
                // dictionary still holds the reference.
                if( uniqueIds[s] == null )
                {
                    uniqueIds.Remove(s);
                }
            }
        }
        
        /// <summary>
        /// The key into uniqueIds and the first half of every tag built by GetTag.
        /// </summary>
        [SerializeField] string guid;

        /// <summary>
        /// Not serialized, so every loaded instance starts unregistered; it makes repeated
        /// Initialize calls and a second Disable do nothing.
        /// </summary>
        bool initialized = false;
        public string Guid { get { return guid; } }
        /// <summary>
        /// Written and read after the GameObject, in array order; with an empty array only the
        /// GameObject's data is handled.
        /// </summary>
        [SerializeField] Component[] serializeThese = new Component[0];
        protected virtual void Awake()
        {
            Initialize();
        }

        protected virtual void OnDestroy() { Disable(); }

        void Disable()
        {
            if( initialized )
            {
                initialized = false;
                PFUniqueId registered;
                // Only the instance that owns the entry removes it, so destroying a later
                // duplicate with the same guid leaves the earlier registration in place.
                if( uniqueIds.TryGetValue(guid, out registered) && ReferenceEquals(registered, this) ) { uniqueIds.Remove(guid); }
            }
        }

        public void Initialize()
        {
            if( initialized ) { return; }
            GenerateGuidAndCollectComponents();
            // With a duplicate guid, the earlier instance keeps the entry, and only its own Disable
            // removes it.
            if( !uniqueIds.ContainsKey(guid) ) { uniqueIds.Add(guid, this); }
            initialized = true;
        }

        /// <summary>
        /// Static, so it is shared by every instance in every scene and in edit mode; entries leave
        /// only through Disable or ClearDeadIds.
        /// </summary>
        static Dictionary<string, PFUniqueId> uniqueIds = new Dictionary<string, PFUniqueId>();

        public void Write(ES2Writer writer)
        {
            ES2Type gameObjectSerializer = ES2TypeManager.GetES2Type(typeof(GameObject));
            // Without a GameObject serializer nothing is written, including the components.
            if( gameObjectSerializer == null ) { Debug.LogWarning("PFUniqueId's gameObject serializer returned null. I don't even."); return; }
            (gameObjectSerializer as IES2PrefixedType).TagPrefix = GetTag(gameObject);
            gameObjectSerializer.Write(gameObject, writer);
            for( int i=0; i<serializeThese.Length; i++ )
            {
                Component comp = serializeThese[i];
                ES2Type es2Type = ES2TypeManager.GetES2Type(comp.GetType());
                if( es2Type != null )
                {
                    // TagPrefix is set right before each Write, so this component's data goes
                    // under its own guid:type tag.
                    if( es2Type is IES2PrefixedType ) { (es2Type as IES2PrefixedType).TagPrefix = GetTag(comp); }
                    es2Type.Write(comp, writer);
                }
                else
                {
                    // A component with no serializer is skipped; Read logs an error for the same
                    // component and skips it too.
                    Debug.LogWarning("No serializer for " + comp.GetType(), comp.gameObject);
                }
            }
        }

        /// <summary>
        /// Each part reads under the tag prefix that Write gave it.
        /// </summary>
        public void Read(ES2Reader reader)
        {
            ES2Type gameObjectSerializer = ES2TypeManager.GetES2Type(typeof(GameObject));
            (gameObjectSerializer as IES2PrefixedType).TagPrefix = GetTag(gameObject);
            gameObjectSerializer.Read(reader, gameObject);
            for( int i=0; i<serializeThese.Length; i++ )
            {
                Component comp = serializeThese[i];
                ES2Type es2Type = ES2TypeManager.GetES2Type(comp.GetType());
                if( es2Type != null ) {
                    if( es2Type is IES2PrefixedType ) { (es2Type as IES2PrefixedType).TagPrefix = GetTag(comp); }
                    es2Type.Read(reader, comp);
                }
                else
                {
                    Debug.LogErrorFormat("Failed to resolve serializer for type {0} on {1} ...", comp.GetType(), gameObject.name);
                }
            }
        }

        public string GetTag(object o)
        {
            // Uses the runtime type, so a subclass gets its own tag; two entries of the same type
            // in serializeThese share one tag.
            return GetTag(o.GetType());
        }
        public string GetTag( Type type )
        {
            // For guid "a1" and a Rigidbody this gives "a1:UnityEngine.Rigidbody".
            return guid + ":" + type;
        }

        private string GetIdString(string filename, object o)
        {
            return filename + "?tag=" + GetTag(o);
        }


        public void GenerateGuidAndCollectComponents(bool collect = false)
        {
        }
       
        private bool CanSerialize(Type type)
        {
            // True when ES2TypeManager has a serializer registered for the type.
            return ES2TypeManager.GetES2Type(type) != null;
        }
        
    }
}
