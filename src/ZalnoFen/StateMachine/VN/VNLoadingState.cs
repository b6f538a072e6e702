/*
 * Swaps scenes by passing through a loading state. It enters itself, unloads the current
 * GameScene, and additively loads the target scene with activation held back. It then lets that
 * scene activate and hands off to the game state with an optional save name. Async loads are
 * cached per scene name in loadingOps, so BeginPreload can start a load early and the later
 * transition reuses it. readyToPop marks which scenes may activate. TransitionThroughAndUnload
 * instead uses this state only to unload before moving on to some other state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalnoFen.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalnoFen.StateMachine.VN
{
    public class VNLoadingState : AsyncStateBehaviour, IVNLoadingState
    {
        /// <summary>
        /// In the editor, a positive value delays scene activation by this many real-time seconds
        /// once the load is ready.
        /// </summary>
        [SerializeField] private float debugTime;

        private string waitingSceneName;
        private string waitingSaveFile;
        /// <summary>
        /// Per scene name, whether the loading transition has finished and the scene may activate.
        /// </summary>
        private Dictionary<string, bool> readyToPop = new Dictionary<string, bool>();
        /// <summary>
        /// Per scene name, the pending additive load, kept until its scene has activated.
        /// </summary>
        private Dictionary<string, AsyncOperation> loadingOps = new Dictionary<string, AsyncOperation>();

        protected override void Awake()
        {
            gameObject.SetActive(false);
            DisableInteraction();
        }

        protected virtual void Start()
        {
        }

        public virtual IEnumerator UnloadCurrentScene()
        {
            GameScene currentGameScene = GameScene.Instance;
            if (currentGameScene)
            {
                Scene currScene = currentGameScene.gameObject.scene;
                // The scene is unloaded by the build index of the scene that holds the GameScene
                // object.
                yield return SceneManager.UnloadSceneAsync(currScene.buildIndex);

                // Runs after the unload so that assets referenced only by that scene can be
                // released. Its operation is not waited on here.
                Resources.UnloadUnusedAssets();

                // Clean up our memory about the unique ids of the unloaded scene - nothing from it can be serialized
                // anymore
                PFUniqueId.ClearDeadIds();
                
                yield return null;
            }
            else
            {
                Debug.LogWarning("Refusing to unload; no GameScene ...");
            }
        }

        public void TransitionThroughAndUnload(IAsyncState targetState, bool force = false, Action completeListener = null)
        {
            // With no GameScene there is nothing to unload, so the target state is entered
            // directly.
            if (GameScene.Instance)
            {
                // The coroutine runs on the state machine rather than this component, so it
                // doesn't rely on this object staying active.
                VNStateMachine.Instance.StartCoroutine(
                    TransitionThroughAndUnloadInternal(
                        targetState,
                        force,
                        completeListener));
            }
            else
            {
                VNStateMachine.Instance.TransitionToState(targetState, force, completeListener);
            }
        }

        /// <summary>
        /// Typed form of TransitionThroughAndUnload for callers that name the target state's type.
        /// </summary>
        public void TransitionThroughAndUnload<T>(T targetState, bool force = false, Action completeListener = null) where T : IAsyncState
        {
            TransitionThroughAndUnload((IAsyncState)targetState, force, completeListener);
        }

        private IEnumerator TransitionThroughAndUnloadInternal(IAsyncState targetState, bool force, Action completeListener)
        {
            // Order matters. First enter this state and wait for it, then unload while it shows,
            // then wait for the old state's exit plus one frame, and only then move to the target.
            VNStateMachine.Instance.TransitionToState(VNStateMachine.Instance.LoadingState);
            yield return VNStateMachine.Instance.WaitForNewStateEnter();
            
            yield return UnloadCurrentScene();

            yield return VNStateMachine.Instance.WaitForLastStateExit();
            yield return null;
            
            VNStateMachine.Instance.TransitionToState(targetState, force, completeListener);
        }

        public void BeginPreload(string sceneName, Action<float> progressListener = null)
        {
            // Only starts or reuses the cached load. The scene can't activate until a transition
            // marks it in readyToPop.
            GetLoadingOp(sceneName);
        }

        public virtual void TransitionToGameSceneWithSaveFile(string saveName, Action<float> progressListener = null, Action completeListener = null)
        {
            if (saveName == null)
            {
                throw new ArgumentNullException(nameof(saveName));
            }

            // A missing save throws, while a save with no scene path below only logs and returns
            // without transitioning.
            if (!SaveDepot.Instance.HasSave(saveName, SaveDepot.SaveMode.File))
            {
                throw new ArgumentException($"No save file with name {saveName} found", nameof(saveName));
            }

            string sceneName = SaveDepot.Instance.GetScenePath(saveName);
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogErrorFormat(gameObject, "No scene name found for save file named {0}", saveName);
                return;
            }
            
            // These feed NextSceneName and WaitingOnSaveFile while the transition is under way.
            waitingSceneName = sceneName;
            waitingSaveFile = saveName;
            VNStateMachine.Instance.TransitionToState(
                this,
                false,
                () => {
                    // Runs as the transition's completion callback, so the scene is only marked
                    // for activation once this state has been entered.
                    readyToPop[sceneName] = true;
                    StartCoroutine(TransitionToGameSceneInternal(sceneName, saveName, completeListener));                        
                });
        }

        public string NextSceneName => waitingSceneName;
        
        public bool WaitingOnSaveFile => !string.IsNullOrEmpty(waitingSaveFile);

        public virtual void TransitionToGameScene(string sceneName, bool force = false, Action<float> progressListener = null, Action completeListener = null)
        {
            waitingSceneName = sceneName;
            VNStateMachine.Instance.TransitionToState(
                this, 
                force, 
                () => {
                    readyToPop[sceneName] = true;
                    VNStateMachine.Instance.StartCoroutine(TransitionToGameSceneInternal(sceneName, null, completeListener));                        
                });
        }

        private AsyncOperation GetLoadingOp(string sceneName)
        {
            AsyncOperation loadingOp = null;

            // A cached entry is reused only when it is non-null; otherwise a new load is started
            // and stored.
            if (loadingOps.ContainsKey(sceneName) && loadingOps[sceneName] != null)
            {
                loadingOp = loadingOps[sceneName];
            }
            else
            {
                Debug.Log("LoadingState: Loader kicking off async load for " + sceneName);
                loadingOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                // With activation disabled, Unity holds the load at 0.9 progress and isDone stays
                // false until activation is allowed.
                loadingOp.allowSceneActivation = false;
                loadingOps[sceneName] = loadingOp;
            }

            return loadingOp;
        }
        
        private IEnumerator TransitionToGameSceneInternal(string sceneName, string saveName, Action completeListener)
        {
            // Let all our animations process if needed then unload the current scene
            yield return VNStateMachine.Instance.WaitForNewStateEnter();
            yield return UnloadCurrentScene();

            // Need an extra frame after unload to let Unity finish unloading assets
            yield return null;

            // Kick off the async load of the new scene
            var asyncOp = GetLoadingOp(sceneName);

            // Once at 90% and ready to pop, let the scene activate
            while ( !asyncOp.isDone)
            {
                Debug.LogFormat("LoadingState: Loading progress of {0}: {1}", sceneName, asyncOp.progress);

                bool popIt = false;
                // A scene with no entry leaves popIt false, so it keeps waiting.
                readyToPop.TryGetValue(sceneName, out popIt);

                // For example, at progress 0.9 with popIt true, activation is allowed, and a later
                // poll sees isDone and leaves the loop.
                if (asyncOp.progress >= 0.9f)
                {
                    if (popIt)
                    {
                        if (Application.isEditor && debugTime > 0f)
                            yield return new WaitForSecondsRealtime(debugTime);

                        asyncOp.allowSceneActivation = true;
                    }
                }

                // Two yields, so progress is polled every second frame.
                yield return null;
                yield return null;
            }

            // Resetting the flag and dropping the cached op makes a later load of the same scene
            // start a fresh operation.
            readyToPop[sceneName] = false;
            loadingOps.Remove(sceneName);

            // Now that our scene is loaded and active, go back to the gamestate / fungus
            if (GameScene.Instance)
            {
                // From TransitionToGameScene saveName is null, so the game state starts the
                // flowchart fresh instead of loading a save.
                VNStateMachine.Instance.GameState.TransitionIntoWithSave(saveName);
            }
            else
            {
                Debug.LogError("LoadingState: No GameScene found in loaded scene!!!");
            }
            
            // Cleared only after the handoff, so WaitingOnSaveFile stays true for the whole load.
            waitingSceneName = null;
            waitingSaveFile = null;
            
            // Anything to do after the scene fires in?
            completeListener?.Invoke();
        }
    }
}
