/*
 * Requires a Fungus Flowchart on the same object, fixes the debug save mode to file storage, and
 * builds save names from a scene and a block name. Its lifecycle hooks are empty virtual methods.
 */
using System;
using System.IO;
using ZalnoFen.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using ThreadPriority = System.Threading.ThreadPriority;

namespace ZalnoFen
{
    using Fungus;

    [RequireComponent(typeof(Flowchart))]
    public class DebugSceneSaver : MonoBehaviour
    {
        public const SaveDepot.SaveMode DebugSaveMode = SaveDepot.SaveMode.File;

        private Block knownBlock;

        public static string GetSaveFileName(Scene scene, string blockName)
        {
            // Example: scene "Intro" with block "Start" gives "Intro_Start".
            return string.Format("{0}_{1}", scene.name, blockName);
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void Update()
        {
        }
    }
}
