using UnityEngine;

namespace Lanneza
{
	public class Layer
	{
		/// <summary>
		/// Shortcut for changing Layer on all transform childs;
		/// </summary>
		/// <param name="component">Component.</param>
		/// <param name="layer">Layer.</param>
		public static void SetLayerRecursive (Component component, int layer)
		{
			// Children are set before the component's own GameObject, and each child Transform
			// recurses the same way.
			foreach (Transform t in component.transform)
				SetLayerRecursive (t, layer);
			component.gameObject.layer = layer;	
		}
	}
}
