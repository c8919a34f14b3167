/*
 * Unity component that can start the InputTracker when it wakes, then copy the tracker's static
 * state, positions, delta and scroll value into its own public fields every frame.
 */
using UnityEngine;
using Lanneza;

public class InputTrackerManager : MonoBehaviour
{
    public Camera CameraForTracker;
    public bool StartInputTrackerFromThisScript = true;
    public bool UpdateTrackerFields = true;
    public InputTracker.State state;
    public Vector3 pos;
    public Vector3 posGUI;
    public Vector3 posDelta;
    public float scrollDelta;

	void Awake ()
    {
        if (StartInputTrackerFromThisScript)
        {
            InputTracker.EnableTracker();
            InputTracker.SetCamera(CameraForTracker);
            InputTracker.StartTracker(this);
        }
    }

    void Update()
    {
        // With copying turned off, the fields keep the last values copied.
        if (!UpdateTrackerFields)
            return;

        state = InputTracker.state;
        pos = InputTracker.pos;
        posGUI = InputTracker.posGUI;
        posDelta = InputTracker.posDelta;
        scrollDelta = InputTracker.scrollDelta;
    }
}
