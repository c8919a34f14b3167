// Stand-in for the Unity engine: Material, holding its main texture and tiling; no shader.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2 (1f, 1f);

		/// <summary>
		/// A copy of the source, as Unity's renderer.material makes.
		/// </summary>
		public Material (Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
		}

		internal Material (string name)
		{
			this.name = name;
		}
	}
}
