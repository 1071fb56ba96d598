// The start: does the host's part. It builds the scene in code (what a Unity scene would declare),
// reads one line of device input a frame from standard input, runs the frames, and prints what the screen shows.
using System;
using UnityEngine;
using Vuforia;

// Builds and settles the scene, then prints it once before any input, so the first block of output
// is the starting screen.
Scene.Build();
Scene.Print();
// Reads until standard input closes and ReadLine gives null; blank lines are neither echoed nor
// run.
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim() == "") continue;
    // The tests split the output on this prefix to read the state left by each input line.
    Console.WriteLine("> " + line);
    Scene.Do(line);
    Scene.Print();
}

public static class Scene
{
    /// <summary>
    /// Paths that Print reports in this order; GameObject.Find follows each "Parent/Child" path, so
    /// these names must match those given in Build.
    /// </summary>
    private static readonly string[] Models = { "SceneTarget/Model", "NoSceneTarget/Model", "WireframeTarget/Wireframe" };

    public static void Build()
    {
        // Clears every object and pending coroutine first, so Build can run again in the same
        // process, as the tests do before each test.
        Engine.Reset();
        // Tap coordinates and the size of a captured JPEG are measured on this 750 by 1334 screen.
        Screen.SetResolution(750, 1334, true);
        var camera = new GameObject("ARCamera");
        camera.AddComponent<VuforiaBehaviour>();
        camera.AddComponent<CALLEMEXConfig>();
        var focus = camera.AddComponent<CALLEMEXFocusMode>();
        focus.backTexture = new Texture { name = "back" };
        focus.shareTexture = new Texture { name = "share" };
        focus.shotTexture = new Texture { name = "shot" };
        focus.xingzouTexture = new Texture { name = "walk" };
        focus.tingzhiTexture = new Texture { name = "stop" };
        camera.AddComponent<CALLEMEXNoSceneControl>();
        CALLEMEXNoSceneControl.GetPath("NoSceneTarget/Model");
        Target("SceneTarget", CALLEMEXTrackableEventHandler.SCENEMODE.SCENE);
        Target("NoSceneTarget", CALLEMEXTrackableEventHandler.SCENEMODE.NOSCENE);
        // This target gets a Renderer and Collider but no Animation, AudioSource or
        // CALLEMEXOffScreenManage, which Print has to allow for.
        var wireframeTarget = Trackable("WireframeTarget");
        wireframeTarget.AddComponent<WireframeTrackableEventHandler>();
        Child(wireframeTarget, "Wireframe").AddComponent<WireframeBehaviour>();
        // Runs Start on every behaviour, then the next frame, which VuforiaBehaviour's initialise
        // coroutine waits for.
        Settle();
    }

    private static GameObject Trackable(string name)
    {
        var target = new GameObject(name);
        // The "found" and "lost" inputs find the target by this name.
        target.AddComponent<TrackableBehaviour>().TrackableName = name;
        return target;
    }

    // a child shown through its renderer and collider
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Setting parent also adds the child to the parent's children list, which lets Find
        // resolve "SceneTarget/Model".
        child.transform.parent = parent.transform;
        child.AddComponent<Renderer>();
        child.AddComponent<Collider>();
        return child;
    }

    private static void Target(string name, CALLEMEXTrackableEventHandler.SCENEMODE mode)
    {
        var target = Trackable(name);
        var model = Child(target, "Model");
        model.AddComponent<Animation>();
        var manage = model.AddComponent<CALLEMEXOffScreenManage>();
        // AddComponent runs Awake at once, so mode, mySource and myClip are set after Awake but
        // before Start, which waits for the next frame.
        manage.mode = mode;
        manage.mySource = model.AddComponent<AudioSource>();
        manage.myClip = new AudioClip { name = "sound" };
        model.AddComponent<CALLEMEXMyRotate>();
        target.AddComponent<CALLEMEXTrackableEventHandler>().offScreenManage = manage;
    }

    // one input line, then the frames that it and the coroutines it starts need
    public static void Do(string line)
    {
        // At most four words, so a send argument keeps its spaces: "send ARCamera OpenCameraDevice
        // hello world" passes "hello world".
        var a = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        float Arg(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "found":
            case "lost":
                GameObject.Find(a[1]).GetComponent<TrackableBehaviour>().OnTrackerUpdate(
                    a[0] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                break;
            case "tap":
                // Input gives y from the top, as GUI rectangles do, and Touch counts from the
                // bottom: "tap 668 82" becomes a touch at y 1252, which GUI.Draw turns back into
                // 82.
                Engine.Frame(KeyCode.None, Finger(Arg(1), Screen.height - Arg(2), TouchPhase.Began));
                break;
            case "drag":
                // A one-frame horizontal move from the screen centre, (375, 667) on the built
                // screen.
                var drag = Finger(Screen.width / 2, Screen.height / 2, TouchPhase.Moved);
                drag.deltaPosition = new Vector2(Arg(1), 0);
                Engine.Frame(KeyCode.None, drag);
                break;
            case "pinch":
                var y = Screen.height / 2f;
                // Both fingers go down Arg(1) apart, then move to Arg(2) apart; "pinch 100 150"
                // widens the gap from 100 to 150 pixels.
                Engine.Frame(KeyCode.None, Finger(0, y, TouchPhase.Began), Finger(Arg(1), y, TouchPhase.Began));
                Engine.Frame(KeyCode.None, Finger(0, y, TouchPhase.Moved), Finger(Arg(2), y, TouchPhase.Moved));
                break;
            case "key":
                Engine.Frame(Enum.Parse<KeyCode>(a[1]));
                break;
            case "pause":
            case "resume":
                Engine.Pause(a[0] == "pause");
                break;
            case "send":
                // The fourth word is the argument, or null when there is none; a method without
                // parameters is called without it.
                GameObject.Find(a[1]).SendMessage(a[2], a.Length > 3 ? a[3] : null);
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
        Settle();
    }

    public static Touch Finger(float x, float y, TouchPhase phase) =>
        new Touch { position = new Vector2(x, y), tapCount = 1, phase = phase };

    // runs frames until the coroutines are done, and one more to draw the screen
    public static void Settle()
    {
        // At least two frames, then more while any coroutine waits; a coroutine that yields null
        // in one frame resumes in the next.
        for (int i = 0; i < 2 || Engine.Busy; i++) Engine.Frame();
    }

    public static void Print()
    {
        foreach (var path in Models)
        {
            var model = GameObject.Find(path);
            var animation = model.GetComponent<Animation>();
            var sound = model.GetComponent<AudioSource>();
            // Only the Renderer decides "shown"; the Animation and AudioSource pass through
            // Object's bool conversion, which is false for the wireframe's missing ones.
            Console.WriteLine($"{path}: {(model.GetComponent<Renderer>().enabled ? "shown" : "hidden")}, "
                + $"animation {(animation && animation.isPlaying ? "playing" : "stopped")}, "
                + $"sound {(sound && sound.isPlaying ? "playing" : "stopped")}, "
                + $"rotation {model.transform.localEulerAngles}, scale {model.transform.localScale}");
        }
        Console.WriteLine($"camera: {CameraDevice.Instance}");
        // Texture names or button text that the last frame's OnGUI drew, in drawing order.
        Console.WriteLine($"buttons: {string.Join(" ", GUI.drawn)}");
    }
}
