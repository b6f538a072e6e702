/*
 * Keeps one static instance of a camera component and can render that camera off-screen into a
 * readable texture. Awake claims the instance slot and raises OnEnter, OnDestroy frees it, and
 * GetScreenshot briefly swaps the camera's mask, viewport and target, then puts the mask and
 * viewport back.
 */
using System;
using UnityEngine;

namespace ZalnoFen
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class UICameraBehaviour : MonoBehaviour
    {
        public static event Action<UICameraBehaviour> OnEnter;
        public static UICameraBehaviour Instance { get; private set; }

        public RenderTexture screenshotTexture;
        public LayerMask screenShotMask;

        protected virtual void Awake()
        {
            // In play mode a second copy is destroyed. In edit mode it stays, but it never becomes
            // Instance or raises OnEnter.
            if (Instance != null)
            {
                if (Application.isPlaying)
                    Destroy(this);
                return;
            }
            
            Instance = this;
            OnEnter?.Invoke(this);
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the slot, so destroying a rejected duplicate
            // leaves Instance intact.
            if (Instance == this)
                Instance = null;
        }

        public Texture2D GetScreenshot()
        {
            if (!screenshotTexture)
                return null;
            
            var camera = GetComponent<Camera>();
            var cameraMask = camera.cullingMask;
            var cameraRect = camera.rect;
            // The full viewport makes the render fill the whole texture.
            camera.rect = new Rect(0, 0, 1, 1);
            camera.cullingMask = screenShotMask;
            camera.targetTexture = screenshotTexture;
            RenderTexture.active = screenshotTexture;
            var texture = new Texture2D(screenshotTexture.width, screenshotTexture.height, TextureFormat.RGB24, false);
            camera.Render();
            // ReadPixels copies from RenderTexture.active, which is why the screenshot texture is
            // made active before this call.
            texture.ReadPixels(new Rect(0, 0, screenshotTexture.width, screenshotTexture.height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            camera.cullingMask = cameraMask;
            camera.rect = cameraRect;
            return texture;
        }
    }
}
