/*
 * Polls the screen size each frame in a coroutine on the owning behaviour, and raises the static
 * ScreenChanged event when the size differs from the last one seen. It also converts pixels to
 * centimetres using the screen DPI.
 */
using UnityEngine;
using System.Collections;

namespace Lanneza
{
    public class ScreenTracker
    {
        MonoBehaviour parent;
        /// <summary>
        /// Both start at 0, so the first frame with a real size raises the event.
        /// </summary>
        float width;
        float height;

        public ScreenTracker (MonoBehaviour parent)
        {
            this.parent = parent;
        }

        public delegate void ScreenChangedHandler (float width, float height);
        /// <summary>
        /// Static, so handlers hear changes from every tracker instance.
        /// </summary>
        public static event ScreenChangedHandler ScreenChanged;

        public void Start ()
        {
            parent.StartCoroutine (Track ());
        }

        IEnumerator Track ()
        {
            while (true)
            {
                float w = Screen.width;
                float h = Screen.height;
                if (w != width || h != height)
                {
                    width = w;
                    height = h;

                    if (ScreenChanged != null)
                        ScreenChanged (width, height);
                }
                yield return null;
            }
        }

		public static float dpi 
		{
			get 
			{
				float dpi = Screen.dpi;
				// Screen.dpi reports 0 when unknown.
				if(dpi == 0)
					dpi = 300; //default to 300dpi for PC

				return dpi;
			}
		}

		/// <summary>
		/// Convert pixels to centimetres
		/// </summary>
		/// <returns>The centimetres.</returns>
		/// <param name="px">PX.</param>
		public static float PXtoCM (float px)
		{
			float cmToInches = 2.54f;
			// At 300 dpi, about 118.1 px per cm, so 300 px gives 2.54 cm.
			float pixelsPerCm = dpi / cmToInches;
			return px / pixelsPerCm;
		}
    }
}
