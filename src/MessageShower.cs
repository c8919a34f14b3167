/*
 * Writes the text to the Unity console with rich-text colour tags, green for Message and red for
 * Error.
 */
using UnityEngine;

public class MessageShower : MonoBehaviour {

	public enum MessageType
	{
		Message,Error
	}


	public void ShowMessage(MessageType messageType, string text)
	{
		if (messageType == MessageType.Message)
		{
			Debug.Log("<color=green><b>ShowMessage:</b></color> "+text);
		}
		else
		{
			Debug.Log("<color=red><b>ShowMessage:</b></color> "+text);
		}
		
	}

}
