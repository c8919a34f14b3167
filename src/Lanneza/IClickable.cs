namespace Lanneza
{
	/// <summary>
	/// Pointer events that InputTracker sends to the components under the object the pointer hits.
	/// </summary>
	public interface IClickable
	{
		void Down ();
		void Drag ();
		void Click ();
		void Up ();
		void HoverStart ();
		void Hover ();
		void HoverEnd ();
	}
}
