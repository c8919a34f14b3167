// The example host: builds the scene and runs the engine stand-in's frame loop for the number of
// frames given (two seconds of frames without one). The log goes to standard output.
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		int frames = args.Length > 0 ? int.Parse (args [0]) : Mathf.RoundToInt (2f / Time.deltaTime);
		Scene scene = Scene.Build ();
		Player.RunFrames (frames);
		Debug.Log ("Ran " + frames + " frames: camera menu at scale " + scene.cameraMenu.Menu.transform.localScale
			+ ", main camera in " + scene.mainCamera.pixelRect + ", input tracker " + Lanneza.InputTracker.state);
	}
}
