/*
 * Post-processes every rendered frame by blitting the camera image through a material built from
 * the Hidden/CRT shader.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CRT : MonoBehaviour {

	public Material material;

	void Start () {
        material = new Material(Shader.Find("Hidden/CRT"));
	}

	// Postprocess the image
	public void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture("_MainTex", source);
		Graphics.Blit(source, destination, material);
	}
}
