// Stand-in for the Unity engine: Renderer, a component holding a material; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool instanced;

		/// <summary>
		/// Starts with a default material of its own, as a primitive's renderer does.
		/// </summary>
		public Material sharedMaterial = new Material ("Default-Diffuse");

		/// <summary>
		/// On first use, replaces the shared material by a copy of it for this renderer alone, as Unity does.
		/// </summary>
		public Material material {
			get {
				if (!instanced) {
					sharedMaterial = new Material (sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					instanced = true;
				}
				return sharedMaterial;
			}
		}
	}
}
