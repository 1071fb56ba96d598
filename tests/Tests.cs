/*
 * Drives the example's scene in the test process through Scene.Do, Scene.Settle and Engine.Frame,
 * then checks the models' renderer, collider, animation and sound state, the labels in GUI.drawn
 * and the logged text. Tests that need the whole program's output or a captured file start the
 * built example as a separate dotnet process and feed it input lines. The constructor rebuilds the
 * scene and resets static CALLEMEXOffScreenGlobal fields before each test. xUnit runs one class's
 * tests one after another, which matters because the scene and those fields are shared statics.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using SkiaSharp;
using UnityEngine;
using Vuforia;
using Xunit;

// Each thing the app does, tried through the example's scene, then the rules it rests on.
public class SceneTests
{
    public SceneTests()
    {
        CALLEMEXOffScreenGlobal.noSceneGUI = false;
        CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.NOACTION;
        Scene.Build();
    }

    private static GameObject Model(string path = "SceneTarget/Model") => GameObject.Find(path);
    /// <summary>
    /// Stricter than the example's Print: the Collider must be enabled as well as the Renderer.
    /// </summary>
    private static bool Shown(string path) => Model(path).GetComponent<Renderer>().enabled && Model(path).GetComponent<Collider>().enabled;
    private static bool Playing(string path) => Model(path).GetComponent<Animation>().isPlaying;
    private static bool Sounding(string path) => Model(path).GetComponent<AudioSource>().isPlaying;

    // what the scripts log while the action runs
    private static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally restores the console even when the action throws, so later output still
        // reaches the real console.
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    // runs the example on input lines and returns its output
    private static string Run(string input)
    {
        // The assembly that holds Scene is the example itself, so the child process starts with
        // fresh statics.
        var start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using var example = Process.Start(start);
        example.StandardInput.Write(input);
        // Closing input ends the example's read loop; reading all output before WaitForExit keeps
        // a full pipe from blocking the child.
        example.StandardInput.Close();
        var output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        Assert.Equal(0, example.ExitCode);
        return output;
    }

    [Fact]
    public void ModelPlaysOnItsCardAndStopsWhenLost()
    {
        Assert.False(Shown("SceneTarget/Model"));
        Scene.Do("found SceneTarget");
        Assert.True(Shown("SceneTarget/Model"));
        Assert.True(Playing("SceneTarget/Model"));
        Assert.Equal(WrapMode.Loop, Model().GetComponent<Animation>().wrapMode);
        Assert.True(Sounding("SceneTarget/Model"));
        Scene.Do("lost SceneTarget");
        Assert.False(Shown("SceneTarget/Model") || Playing("SceneTarget/Model") || Sounding("SceneTarget/Model"));
    }

    [Fact]
    public void ModelWithoutAudioClipAnimatesSilently()
    {
        // With no clip the AudioSource has nothing to play, so isPlaying stays false while the
        // animation runs.
        Model().GetComponent<CALLEMEXOffScreenManage>().myClip = null;
        Scene.Do("found SceneTarget");
        Assert.True(Playing("SceneTarget/Model"));
        Assert.False(Sounding("SceneTarget/Model"));
    }

    [Fact]
    public void NoSceneModelWaitsForWalkAndStop()
    {
        Scene.Do("found NoSceneTarget");
        Assert.True(Shown("NoSceneTarget/Model"));
        Assert.False(Playing("NoSceneTarget/Model"));
        Assert.Contains("walk", GUI.drawn);
        // Taps are measured from the top left; the test expects this tap to start the no-scene
        // model and the tap at 668 964 to stop it.
        Scene.Do("tap 668 847");
        Assert.True(Playing("NoSceneTarget/Model"));
        Scene.Do("tap 668 964");
        Assert.False(Playing("NoSceneTarget/Model"));
        // Walks again before the card is lost, so the loss is seen to stop a playing model and
        // remove the walk button.
        Scene.Do("tap 668 847");
        Scene.Do("lost NoSceneTarget");
        Assert.DoesNotContain("walk", GUI.drawn);
        Assert.False(Shown("NoSceneTarget/Model") || Playing("NoSceneTarget/Model"));
    }

    [Fact]
    public void WalkWhileNoNoSceneCardIsFoundDoesNothing()
    {
        Scene.Do("found SceneTarget");
        Scene.Do("tap 668 847");
        Assert.Equal(CALLEMEXOffScreenGlobal.NOSCENEACTION.NOACTION, CALLEMEXOffScreenGlobal.noScenePlay);
        // Even with the action forced, the no-scene model stays still, because its card was never
        // found.
        CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.PLAY;
        Scene.Settle();
        Assert.False(Playing("NoSceneTarget/Model"));
    }

    [Theory]
    [InlineData("tap 668 82", "notifyPhotos")]
    [InlineData("tap 527 82", "getUnityTargetShare")]
    public void ScreenIsCapturedIntoAJpegHandedToTheApp(string tap, string call)
    {
        // Parses the file path from the logged call; the file holds the blank screen read, encoded
        // as a 750 by 1334 JPEG.
        var output = Run(tap + "\n");
        var path = Regex.Match(output, $@"ios: {call}\((.+)\)").Groups[1].Value;
        Assert.Equal(Application.temporaryCachePath, Path.GetDirectoryName(path));
        using var codec = SKCodec.Create(path);
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        Assert.Equal((750, 1334), (codec.Info.Width, codec.Info.Height));
        // With no no-scene card found, the last two buttons show text; the walk texture is drawn
        // only while one is found.
        Assert.EndsWith("buttons: back share shot 行走 停止\n", output);
    }

    [Fact]
    public void ShotButtonOnAScreenNarrowerThan640()
    {
        Engine.Reset();
        // Only the focus script exists here, on a screen under 640 wide; the test expects a tap 52
        // pixels from the top to hit the shot button.
        Screen.SetResolution(480, 800, true);
        new GameObject("ARCamera").AddComponent<CALLEMEXFocusMode>();
        Scene.Settle();
        Assert.Contains("截屏了一张图片", Log(() => Scene.Do("tap 427 52")));
    }

    [Fact]
    public void BackAndQuitCallTheApp()
    {
        var output = Run("tap 82 82\nkey Escape\nkey Menu\n");
        Assert.Contains("ios: backIOS()", output);
        // Escape and Menu are both expected to send the quit message, so it appears twice.
        Assert.Equal(2, Regex.Matches(output, @"ios: getMessageFromUnity3d\(1, quit\)").Count);
    }

    [Fact]
    public void CameraStartsWithContinuousAutoFocusAgainAfterPause()
    {
        // Splitting on the echoed "> " gives the start-up output, then the block after pause, then
        // the one after resume.
        var output = Run("pause\nresume\n").Split("> ");
        Assert.Contains("ios: unityInitialize()", output[0]);
        Assert.Contains("camera: initialised True, started True, focus FOCUS_MODE_CONTINUOUSAUTO", output[0]);
        // A stopped camera reverts to normal focus; resume is expected to set continuous auto
        // focus again.
        Assert.Contains("started False, focus FOCUS_MODE_NORMAL", output[1]);
        Assert.Contains("started True, focus FOCUS_MODE_CONTINUOUSAUTO", output[2]);
    }

    [Fact]
    public void SceneWithoutVuforiaStartsWithoutCallbacks()
    {
        Engine.Reset();
        new GameObject("ARCamera").AddComponent<CALLEMEXFocusMode>();
        Assert.DoesNotContain("Callback", Log(Scene.Settle));
    }

    [Fact]
    public void MessagesFromTheApp()
    {
        Scene.Do("send ARCamera CloseCameraDevice");
        Assert.False(CameraDevice.Instance.Started || CameraDevice.Instance.Initialized);
        Assert.Contains("hello", Log(() => Scene.Do("send ARCamera OpenCameraDevice hello")));
        Assert.True(CameraDevice.Instance.Started);
        Scene.Do("send ARCamera showShareButton");
        Assert.Contains("share", GUI.drawn);
        Scene.Do("send ARCamera UnBind");
        // After UnBind, pause and resume are expected to leave the focus at normal.
        Scene.Do("pause");
        Scene.Do("resume");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.Focus);
    }

    [Fact]
    public void DragRotatesAndPinchScales()
    {
        Scene.Do("drag 30");
        // A 30 pixel drag to the right is expected to turn the model by -30 degrees about y.
        Assert.Equal(-30, Model().transform.localEulerAngles.y);
        Scene.Do("pinch 100 150");
        Assert.Equal(1.5f, Model().transform.localScale.x);
        Assert.Equal(1.5f, Model().transform.localScale.z);
    }

    [Fact]
    public void PinchFloorTapCountAndFirstTwoFingerFrame()
    {
        // Narrowing a pinch from 100 to 30 pixels is expected to leave the y scale at 1.
        Scene.Do("pinch 100 30");
        Assert.Equal(1f, Model().transform.localScale.y);
        // A frame where two fingers only touch down must not scale yet, and a drag with tapCount 2
        // must not rotate.
        Engine.Frame(KeyCode.None, Scene.Finger(0, 0, TouchPhase.Began), Scene.Finger(300, 0, TouchPhase.Began));
        Assert.Equal(1f, Model().transform.localScale.y);
        var doubleTap = Scene.Finger(0, 0, TouchPhase.Moved);
        doubleTap.tapCount = 2;
        doubleTap.deltaPosition = new Vector2(30, 0);
        Engine.Frame(KeyCode.None, doubleTap);
        Assert.Equal(0, Model().transform.localEulerAngles.y);
    }

    [Fact]
    public void WalkAndStopByPath()
    {
        Scene.Do("tap 636 1116");
        Assert.True(Playing("NoSceneTarget/Model"));
        Assert.Equal(WrapMode.Loop, Model("NoSceneTarget/Model").GetComponent<Animation>().wrapMode);
        Scene.Do("tap 636 1282");
        Assert.False(Playing("NoSceneTarget/Model"));
        // The wireframe has no Animation; the following taps must run without throwing.
        CALLEMEXNoSceneControl.GetPath("WireframeTarget/Wireframe");
        Scene.Do("tap 636 1116");
        Scene.Do("tap 636 1282");
    }

    [Fact]
    public void WireframeTargetShowsAndHidesItsWireframe()
    {
        // The handler logs the target's name on found and on lost, and switches the renderer,
        // collider and WireframeBehaviour with it.
        Assert.Contains("Trackable WireframeTarget found", Log(() => Scene.Do("found WireframeTarget")));
        Assert.True(Shown("WireframeTarget/Wireframe") && Model("WireframeTarget/Wireframe").GetComponent<WireframeBehaviour>().enabled);
        Assert.Contains("Trackable WireframeTarget lost", Log(() => Scene.Do("lost WireframeTarget")));
        Assert.False(Shown("WireframeTarget/Wireframe") || Model("WireframeTarget/Wireframe").GetComponent<WireframeBehaviour>().enabled);
    }
}
