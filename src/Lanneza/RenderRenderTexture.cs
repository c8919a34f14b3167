/*
 * Renders one camera into an offscreen RenderTexture and hands the result back as a readable
 * Texture2D. NewRenderTexture or SetUp store the camera and size and allocate the target. Render
 * then starts RenderT as a coroutine, which redirects the camera, renders, waits a frame, copies
 * the pixels, restores the camera and invokes the callback.
 */
using UnityEngine;
using System.Collections;

namespace Lanneza
{
	public class RenderRenderTexture : MonoBehaviour 
	{
		public delegate void Callback(Texture2D renderTexture);

		private Camera renderCamera;
		private RenderTexture renderTexture;
		private int width;
		private int height;

		void Start()
		{
			Debug.Log(string.Format("Set up camera. Camera: {0}, RenderTexture: {1}", renderCamera != null, renderTexture != null));
		}

		/// <summary>
		/// Adds the component to a new GameObject, because RenderT runs as a coroutine and needs a
		/// MonoBehaviour to run on.
		/// </summary>
		public static RenderRenderTexture NewRenderTexture(Camera camera, int width, int height)
		{
			GameObject obj = new GameObject();
			obj.name = "RenderTextureRenderer";
			RenderRenderTexture renderer = obj.AddComponent<RenderRenderTexture>();
			renderer.renderCamera = camera;
			renderer.width = width;
			renderer.height = height;
			renderer.CreateRenderTexture();

			return renderer;
		}

		public void SetUp(Camera camera, int width, int height)
		{		
			renderCamera = camera;
			this.width = width;
			this.height = height;

			CreateRenderTexture();		
		}

		void CreateRenderTexture()
		{
			// The third argument requests a 24-bit depth buffer.
			renderTexture = new RenderTexture(width, height, 24);
		}

		public void Render(Callback callback)
		{
			StartCoroutine(RenderT(callback));
		}

		public IEnumerator RenderT(Callback callback)
		{
			// Falls back to allocating from the current width and height fields.
			if (renderTexture == null)
				CreateRenderTexture();

			// Each camera setting changed below is saved first and put back before the callback.
			var camWasEnabled = renderCamera.enabled;
			renderCamera.enabled = true;

			var previousTarget = renderCamera.targetTexture;
			renderCamera.targetTexture = renderTexture;

			var oldDepthMode = renderCamera.depthTextureMode;
			renderCamera.depthTextureMode = DepthTextureMode.Depth;

			var oldRect = renderCamera.rect;
			// Covers the full target: a camera that draws into the left half of the screen still
			// fills the whole texture.
			renderCamera.rect = new Rect(0f, 0f, 1f, 1f);

			renderCamera.Render();

			yield return null;

			// ReadPixels copies from the active RenderTexture, so the target is made active and
			// the previous one is restored afterwards.
			var previousActive = RenderTexture.active;
			RenderTexture.active = renderTexture;

			// RGB24 with no mipmaps drops alpha.
			var tex = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);

			tex.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
			tex.Apply();

			renderCamera.rect = oldRect;
			renderCamera.depthTextureMode = oldDepthMode;
			RenderTexture.active = previousActive;

			renderCamera.targetTexture = previousTarget;
			renderCamera.enabled = camWasEnabled;

			if (callback != null)
				callback(tex);
		}
	}
}
