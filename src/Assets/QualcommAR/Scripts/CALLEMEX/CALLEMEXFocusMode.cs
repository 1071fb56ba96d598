/*
 * Draws the overlay buttons of the AR view and connects them to native iOS functions. The top row
 * holds back, share and screenshot buttons. A play and stop pair is added while
 * CALLEMEXOffScreenGlobal.noSceneGUI is set, and those two write their request into
 * CALLEMEXOffScreenGlobal.noScenePlay. A share or shot press sets a pending flag that hides every
 * button. The next OnGUI pass starts a coroutine that waits for the frame to end, reads the screen
 * into a reused texture, writes a JPEG to the temp cache under a name supplied by native code,
 * passes the path to native code and clears the flag. Start works out the layout and binds Vuforia
 * callbacks that initialise the camera and keep continuous autofocus on.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;  
using System.IO;
using Vuforia;
public class CALLEMEXFocusMode : MonoBehaviour {
    /// <summary>
    /// The "__Internal" entry points resolve against native functions linked into the app binary,
    /// which is Unity's convention for iOS plugins.
    /// </summary>
    [DllImport ("__Internal", EntryPoint="getPath")]  
    private static extern string getPath();

    [DllImport ("__Internal", EntryPoint="notifyPhotos")]  
    private static extern void notifyPhotos(string path);  

    [DllImport ("__Internal", EntryPoint="getUnityTargetShare")]  
    private static extern void getUnityTargetShare(string path);

    /// <summary>
    /// Takes an order id such as CALLEMEXOffScreenGlobal.MESSAGE_QUIT and a text; sendOrderToIOS
    /// ignores the returned string.
    /// </summary>
    [DllImport ("__Internal", EntryPoint="getMessageFromUnity3d")]  
    private static extern string getMessageFromUnity3d(int orderId, string msg); 
    
    [DllImport ("__Internal", EntryPoint="unityInitialize")]  
    private static extern void unityInitialize(); 

    [DllImport ("__Internal", EntryPoint="backIOS")]
    private static extern void backIOS();  

    //button position
    private float width;
    private float height;
    /// <summary>
    /// Gap between buttons and screen edges, one fifth of the button side.
    /// </summary>
    private float interval;
    private float widthX;
    /// <summary>
    /// Top edges of the play and stop buttons: play starts at 60% of screen height and stop sits
    /// one gap plus one button height lower.
    /// </summary>
    private float heightY1;
    private float heightY2;

    /// <summary>
    /// Height of the play and stop buttons, 0.8 of their width.
    /// </summary>
    private float HeightY;
    /// <summary>
    /// Whole-number multiplier for the button size.
    /// </summary>
    private float rate;
    /// <summary>
    /// Extra downward offset for the top row of buttons.
    /// </summary>
    private float qmpHeight;

    //marker to start taking screen shot
    private bool shotPressed;
    private bool sharePressed;
    /// <summary>
    /// Set together with shotPressed or sharePressed and cleared when the capture coroutine starts;
    /// OnGUI runs several times per frame, so this lets one press start exactly one capture.
    /// </summary>
    private bool anti_shake;

    //icon Texture
    public Texture shareTexture;
    public Texture backTexture;
    public Texture shotTexture;
    public Texture xingzouTexture;
    public Texture tingzhiTexture;

    private Rect rect;
    /// <summary>
    /// Created once in Start at full screen size and reused by every capture.
    /// </summary>
    private Texture2D screenShot;

    /// <summary>
    /// While true the share button is not drawn; showShareButton clears it.
    /// </summary>
    private bool ShareButtonHided = false;

	// Use this for initialization
	void Awake () {
	}

	void Start () {
        Debug.Log("focus mode");
        // Screen.width/640 is integer division, so the rate is a whole number: 750 gives 1 and
        // 1280 gives 2, and anything under 640 is raised to 1 by Mathf.Max.
        rate = Mathf.Max(1, Screen.width/640);
        // Only a screen exactly 1125 pixels wide gets the 95-pixel offset for the top row; every
        // other width gets 0.
        if(Screen.width == 1125)
        {
            qmpHeight = 95;
        }else {
            qmpHeight = 0;
        }
           
        Debug.Log(rate);
        Bind();
        shotPressed = false;
        sharePressed = false;
        anti_shake = false;
        rect = new Rect(0, 0, Screen.width, Screen.height);
        // The capture size is fixed from the screen size at Start; RGB24 carries no alpha, which
        // the JPEG output does not use anyway.
        screenShot = new Texture2D((int)rect.width, (int)rect.height,TextureFormat.RGB24, false);

        // Example for a 750-pixel-wide screen with rate 1: width = 750*50/320 = 117.19, interval =
        // 23.44 and widthX = 750-23.44-117.19 = 609.38, so the play and stop column sits against
        // the right edge.
        width = Screen.width * rate * 50 / 320;
        interval = width / 5;
		widthX = Screen.width-interval-width;
		HeightY = width * 0.8f;
		heightY1 = Screen.height * 0.6f;
		heightY2 = heightY1 + interval + HeightY;
    }

    void TrigerFocus()
    {
    }



    // Update is called once per frame
    void Update () {

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {


            // The quit order goes out through a coroutine, one frame later.
            StartCoroutine(sendOrderToIOS(CALLEMEXOffScreenGlobal.MESSAGE_QUIT, "quit"));
        }
    }

    public void showShareButton() {
        ShareButtonHided = false;
    }

    void OnGUI()
    {
        // While a capture is pending no button is drawn, and no new press can register until the
        // coroutine clears its flag.
        if (!shotPressed && !sharePressed)
        {
            Color initColor = Color.white;
            // Zero alpha makes the button backgrounds invisible, so only the icon textures show.
            initColor.a = 0;
            GUI.backgroundColor = initColor;

            //图标定位
            if (GUI.Button(new Rect(interval, interval + qmpHeight, width, width), backTexture))
            {
                backIOS();
            }

            // Share sits one gap and one button to the left of the shot button, and both are
            // right-aligned in the top row.
            if ((!ShareButtonHided) && GUI.Button(new Rect(Screen.width - interval * 2 - width * 2, interval + qmpHeight, width, width), shareTexture))
            {
                sharePressed = true;
                anti_shake = true;
            }

            if (GUI.Button(new Rect(Screen.width - interval - width, interval + qmpHeight, width, width), shotTexture))
            {
                shotPressed = true;
                anti_shake = true;
            }

            // CALLEMEXTrackableEventHandler sets this flag when a NOSCENE target is found.
            if (CALLEMEXOffScreenGlobal.noSceneGUI)
            {
                //show image no scene button
                Color buttonColor = Color.white;
                GUI.backgroundColor = buttonColor;
				// RepeatButton reports true on every GUI pass while held, so holding it keeps
				// rewriting the request after the trackable handler resets it to NOACTION.
				if (GUI.RepeatButton(new Rect (widthX, heightY1, width, HeightY), xingzouTexture)) {
					CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.PLAY;
                    Debug.Log("clik play");
				}

				if (GUI.RepeatButton(new Rect (widthX, heightY2, width, HeightY), tingzhiTexture)) {
					CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.STOP;
                    Debug.Log("clik stop");
                }
            }
        }
        else
        {
            // anti_shake lets the matching coroutine start once per press.
            if (shotPressed && anti_shake)
            {
                anti_shake = false;
                StartCoroutine(ScreenShot());
            }
            if (sharePressed && anti_shake)
            {
                anti_shake = false;
                StartCoroutine(ScreenShare());
            }
            
        }
    }

    IEnumerator ScreenShot() {
        Debug.Log("StartRecognition");
        // Waiting for the end of the frame lets ReadPixels read the finished frame from the
        // screen.
        yield return new WaitForEndOfFrame();
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        byte[] bytes = screenShot.EncodeToJPG();
        // The file name comes from native code, and the JPEG goes into the app's temporary cache
        // folder.
        string image = getPath();  
       
        string path = Application.temporaryCachePath + "/" + image;  
        File.WriteAllBytes(path, bytes);
        // Polls every 0.1 seconds until the file is visible before notifying native code.
        while (true) {
            if (File.Exists(path)) {
                break;
            } else {
                yield return new WaitForSeconds(0.1f);
            }
        }
        notifyPhotos(path);    
        Debug.Log(string.Format("截屏了一张图片: {0}", path));
        System.GC.Collect();
        // Clearing the flag makes OnGUI draw the buttons again.
        shotPressed = false;
    }

    IEnumerator ScreenShare() {
        yield return new WaitForEndOfFrame();

        screenShot.ReadPixels(rect, 0, 0);

        screenShot.Apply();
        
        byte[] bytes = screenShot.EncodeToJPG();  

        string image = getPath();  
       
        string path = Application.temporaryCachePath + "/" + image;  
        File.WriteAllBytes(path, bytes);  

        
        // Unlike ScreenShot, this passes the path to the share function without checking that the
        // file exists.
        getUnityTargetShare(path); 

        Debug.Log(string.Format("截屏了一张图片: {0}", path));

        System.GC.Collect();
        sharePressed = false;
    }
    
	IEnumerator sendOrderToIOS(int orderId, string msg)
	{
		// Yielding null defers the native call to the next frame.
		yield return null;

        getMessageFromUnity3d(orderId, msg);
	}


    /// <summary>
    /// UnBind removes these callbacks using the same method references.
    /// </summary>
    public void Bind() {
        // Bind Vuforia callbacks
        VuforiaAbstractBehaviour vuforiaBehaviour = VuforiaBehaviour.Instance;
        // With no Vuforia behaviour present nothing is registered, so camera init and autofocus
        // never run from here.
        if (vuforiaBehaviour)
        {
            vuforiaBehaviour.RegisterVuforiaInitializedCallback(OnVuforiaInitialized);
            vuforiaBehaviour.RegisterVuforiaStartedCallback(EnableContinuousAutoFocus);
            vuforiaBehaviour.RegisterOnPauseCallback(OnPause);
        }
    }

    public void UnBind()
    {
        // Unbind Vuforia callbacks
        VuforiaAbstractBehaviour vuforiaBehaviour = VuforiaBehaviour.Instance;
        if (vuforiaBehaviour)
        {
            vuforiaBehaviour.UnregisterVuforiaInitializedCallback(OnVuforiaInitialized);
            vuforiaBehaviour.UnregisterVuforiaStartedCallback(EnableContinuousAutoFocus);
            vuforiaBehaviour.UnregisterOnPauseCallback(OnPause);
        }
    }

    public void CloseCameraDevice()
    {
        // Stop is called before Deinit; OpenCameraDevice only calls Start, so it depends on the
        // camera having been initialised, as OnVuforiaInitialized does.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
    }

    public void OpenCameraDevice(string str)
    {
        CameraDevice.Instance.Start();
        Debug.Log(str);
    }
    private void EnableContinuousAutoFocus()
    {

        Debug.Log("VuforiaStartedCallback");

        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }
    void OnPause(bool pause)
    {
        // Continuous autofocus is reapplied when the app resumes; nothing happens on pause.
        if (!pause)
        {
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
    void OnVuforiaInitialized()
    {

        // Native code is told first, then the default camera is initialised.
        unityInitialize();
        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
        Debug.Log("VuforiaInitializedCallback");
        
    }
    /// <summary>
    /// Stops each of the marker, text and object trackers that exists; startTracker mirrors this
    /// with Start.
    /// </summary>
    private void stopTracker() {
        // stop tracker
        if (TrackerManager.Instance.GetTracker<MarkerTracker>() != null)
        {
            MarkerTracker marker = TrackerManager.Instance.GetTracker<MarkerTracker>();
            marker.Stop();
        }
        if (TrackerManager.Instance.GetTracker<TextTracker>() != null)
        {
            TextTracker text = TrackerManager.Instance.GetTracker<TextTracker>();
            text.Stop();
        }
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            ObjectTracker obj = TrackerManager.Instance.GetTracker<ObjectTracker>();
            obj.Stop();
        }
    }

    private void startTracker() { 
        if (TrackerManager.Instance.GetTracker<MarkerTracker>() != null)
        {
            MarkerTracker marker = TrackerManager.Instance.GetTracker<MarkerTracker>();
            marker.Start();
        }
        if (TrackerManager.Instance.GetTracker<TextTracker>() != null)
        {
            TextTracker text = TrackerManager.Instance.GetTracker<TextTracker>();
            text.Start();
        }
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        { 
            ObjectTracker obj = TrackerManager.Instance.GetTracker<ObjectTracker>();
            obj.Start();
        }
    }
}
