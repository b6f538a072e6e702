/*
 * Keeps a single scene-wide controller reachable through the static Instance. Awake registers the
 * first GameScene and OnDestroy clears it. The Flowchart property resolves and caches the scene's
 * root Fungus Flowchart. GetDescription builds a timestamped label. On quit in a built player, an
 * autosave is written under AutosaveName.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using Fungus;
using ZalnoFen.Serialization;

namespace ZalnoFen {
    [RequireComponent(typeof(PFUniqueId))]
    public class GameScene : MonoBehaviour {
        /// <summary>
        /// Save slot name passed to SaveDepot when the application quits.
        /// </summary>
        public const string AutosaveName = "auto";

        [SerializeField]
        private Flowchart flowchart;
        [SerializeField]
        private Canvas gameUICanvas;
        [SerializeField]
        private CanvasGroup gameUICanvasGroup;

        [SerializeField]
        private string saveDescription;

        public static GameScene Instance {
            get; private set;
        }

        public Flowchart Flowchart {
            get {
                if (flowchart) {
                    return flowchart;
                }
                Flowchart[] flowcharts = FindObjectsOfType<Flowchart>();
                // Without an assigned Flowchart, it picks the first parentless one whose scene
                // build index matches this object's. The loop ends at the first match, which is
                // cached for later calls; it returns null if none match.
                for (int i = 0; !flowchart && i < flowcharts.Length; i++) {
                    if (flowcharts[i].transform.parent == null) {
                        Scene scene = flowcharts[i].gameObject.scene;
                        if (scene.buildIndex == gameObject.scene.buildIndex) {
                            flowchart = flowcharts[i];
                        }
                    }
                }
                return flowchart;
            }
        }

        public virtual string GetDescription() {
            // The "g" format gives the current culture's short date and short time. With
            // saveDescription "Chapter 2" the result is "Chapter 2", a newline, then that time.
            string time = DateTime.Now.ToString("g");
            if (string.IsNullOrEmpty(saveDescription)) {
                return time;
            }
            return string.Concat(saveDescription, "\n", time);
        }

        protected virtual void Awake() {
            // A second GameScene only logs an error and leaves Instance pointing at the first.
            if (Instance == null) {
                Instance = this;
            } else {
                Debug.LogError("Cannot load multiple GameScenes!!!", gameObject);
            }
        }
        protected virtual void Start() {

        }

        protected virtual void OnDestroy() {
            // Only the registered instance clears Instance, so destroying a duplicate leaves the
            // first one in place.
            if (Instance == this) {
                Instance = null;
            } else {
                Debug.LogError("GameScene is not instance on Destroy; passing!!!", gameObject);
            }
        }

        protected virtual void OnApplicationFocus(bool hasFocus) {
        }

        protected virtual void OnApplicationPause(bool isPaused) {
        }

        protected virtual void OnApplicationQuit() {
            // Autosave runs only outside the editor.
            if (!Application.isEditor) {
                SaveDepot.Instance.Save(AutosaveName);
            }
        }
    }
}
