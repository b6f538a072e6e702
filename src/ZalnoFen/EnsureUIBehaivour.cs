/*
 * Makes sure a UI scene is open alongside the current one. On Awake it compares each loaded
 * scene's path with the asset path built from UIScenePath, and in play mode it loads that scene
 * additively when none matches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalnoFen
{
    [ExecuteInEditMode]
    public abstract class EnsureUIBehaivour : MonoBehaviour
    {
        protected abstract string UIScenePath { get; }

        /// <summary>
        /// Example: a UIScenePath of "Scenes/UI" gives "Assets/Scenes/UI.unity", the form
        /// Scene.path reports.
        /// </summary>
        protected virtual string UISceneFullPath { get { return "Assets/" + UIScenePath + ".unity"; } }

        protected virtual void Awake()
        {
            var found = false;
            for(int i = 0; i < SceneManager.sceneCount && !found; ++i)
                found = SceneManager.GetSceneAt(i).path == UISceneFullPath;

            Debug.Log("EnsureUIBehaviour: found ui scene? " + found);

            // The runtime scene loader works only in play mode.
            if(!found && Application.isPlaying)
            {
                if(string.IsNullOrEmpty(UIScenePath))
                {
                    Debug.LogWarning("No UI scene found, but also no path provided; failing!", gameObject);
                    return;
                }

                Debug.Log("EnsureUIBehaviour: Loading UI Scene path now ...");
                // Additive mode keeps the current scenes open.
                SceneManager.LoadScene(UIScenePath, LoadSceneMode.Additive);
            }
        }

        protected virtual void Start()
        {
        }
    }
}
