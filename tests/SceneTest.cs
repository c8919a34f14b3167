// Base of the tests: each starts from an empty scene (the engine stand-in is static, so the tests
// run one at a time), builds the example host's scene and reads the log.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
	protected Scene scene;
	protected StringWriter log = new StringWriter ();
	readonly TextWriter stdout = Console.Out;

	protected SceneTest ()
	{
		Player.Clear ();
		Console.SetOut (log);
	}

	/// <summary>
	/// Builds the scene and runs its first frame (Awake and Start).
	/// </summary>
	protected Scene Build ()
	{
		scene = Scene.Build ();
		Player.RunFrame ();
		return scene;
	}

	/// <summary>
	/// Holds the mouse button at each point in turn, a frame each, then releases it.
	/// </summary>
	protected static void Drag (int button, params Vector3[] points)
	{
		Input.SetMouseButton (button, true);
		foreach (Vector3 p in points) {
			Input.mousePosition = p;
			Player.RunFrame ();
		}
		Input.SetMouseButton (button, false);
		Player.RunFrame ();
	}

	public void Dispose ()
	{
		Console.SetOut (stdout);
		Player.Clear ();
	}
}
