// Stand-in for the Vuforia SDK (camera, image-target tracking): the members the scripts call, no tracking.
// The host reports what the camera sees through TrackableBehaviour.OnTrackerUpdate.
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> handlers = new();
        public Status CurrentStatus { get; private set; }
        public string TrackableName { get; set; }

        // the new handler gets the current status at once
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            handlers.Add(handler);
            handler.OnTrackableStateChanged(CurrentStatus, CurrentStatus);
        }

        // the tracker's new status for this target, reported to every handler
        public void OnTrackerUpdate(Status newStatus)
        {
            var previous = CurrentStatus;
            CurrentStatus = newStatus;
            foreach (var handler in handlers.ToList()) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class WordAbstractBehaviour : TrackableBehaviour { }

    public class WireframeBehaviour : MonoBehaviour { }

    public abstract class VuforiaAbstractBehaviour : MonoBehaviour
    {
        private Action initialized, started;
        private Action<bool> paused;
        private bool isInitialized, isStarted;

        public void RegisterVuforiaInitializedCallback(Action callback) { initialized += callback; if (isInitialized) callback(); }
        public void UnregisterVuforiaInitializedCallback(Action callback) => initialized -= callback;
        public void RegisterVuforiaStartedCallback(Action callback) { started += callback; if (isStarted) callback(); }
        public void UnregisterVuforiaStartedCallback(Action callback) => started -= callback;
        public void RegisterOnPauseCallback(Action<bool> callback) => paused += callback;
        public void UnregisterOnPauseCallback(Action<bool> callback) => paused -= callback;

        public void Start() => StartCoroutine(Initialize());

        // Vuforia initialises on the frame after it starts, then starts the camera
        private System.Collections.IEnumerator Initialize()
        {
            yield return null;
            isInitialized = true;
            initialized?.Invoke();
            CameraDevice.Instance.Start();
            isStarted = true;
            started?.Invoke();
        }

        public void OnApplicationPause(bool pause)
        {
            if (pause) CameraDevice.Instance.Stop(); else CameraDevice.Instance.Start();
            paused?.Invoke(pause);
        }
    }

    public class VuforiaBehaviour : VuforiaAbstractBehaviour
    {
        public static VuforiaBehaviour Instance => FindObjectOfType<VuforiaBehaviour>();
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        public static CameraDevice Instance { get; } = new CameraDevice();
        public bool Initialized { get; private set; }
        public bool Started { get; private set; }
        public FocusMode Focus { get; private set; }

        public bool Init(CameraDirection direction) => Initialized = true;
        public bool Deinit() { Initialized = false; return true; }
        public bool Start() => Started = true;

        // a stopped camera forgets its focus mode
        public bool Stop()
        {
            Focus = FocusMode.FOCUS_MODE_NORMAL;
            Started = false;
            return true;
        }

        public bool SetFocusMode(FocusMode mode)
        {
            Focus = mode;
            return true;
        }

        public override string ToString() => $"initialised {Initialized}, started {Started}, focus {Focus}";
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        /// <summary>
        /// Gives null for every tracker type in this stub; Vuforia returns the tracker once it is
        /// initialised.
        /// </summary>
        public T GetTracker<T>() where T : Tracker => null;
    }

    public abstract class Tracker
    {
        public bool Start() => true;
        public void Stop() { }
    }

    public class MarkerTracker : Tracker { }
    public class TextTracker : Tracker { }
    public class ObjectTracker : Tracker { }
}
