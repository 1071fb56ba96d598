/*
 * Connects Vuforia tracking to the model held by offScreenManage. Detection shows the model and
 * then either plays it (SCENE) or turns on the no-scene buttons (NOSCENE). Loss hides and stops
 * it. In NOSCENE mode Update carries out the play or stop request that the overlay buttons leave
 * in CALLEMEXOffScreenGlobal, but only while the target is found.
 */
using UnityEngine;
using Vuforia;

public class CALLEMEXTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    public enum SCENEMODE { SCENE, NOSCENE };

    private TrackableBehaviour mTrackableBehaviour;

    private GameObject arCamera;
    private bool startFlag = false;
    private bool foundFlag = false;

    //target transform for noScene
    private Transform target;
    //target stored in prefab
    private GameObject cartoonObj;
    public CALLEMEXOffScreenManage offScreenManage;
    private bool offScreen = false;
    

    // Use this for initialization
    void Start()
    {
        Debug.Log("event start");
        startFlag = true;
        foundFlag = false;

        // The model and this target are linked before the handler is registered, so both are set
        // when the first callback arrives.
        cartoonObj = offScreenManage.gameObject;
        offScreenManage.setTargetParent(gameObject);

        // Expects an object named ARCamera; offScreen is read only when that object carries a
        // CALLEMEXConfig.
        arCamera = GameObject.Find("ARCamera");
        CALLEMEXConfig callemexConfig = arCamera.GetComponent<CALLEMEXConfig>();
        if (callemexConfig != null)
        {
            offScreen = callemexConfig.isOffScreen();
            
        }
        

        target = cartoonObj.transform;

        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    void Update() { 
       // A request made while the target is not found, or in SCENE mode, stays pending until those
       // conditions hold.
       if (CALLEMEXOffScreenGlobal.noScenePlay != CALLEMEXOffScreenGlobal.NOSCENEACTION.NOACTION )
        {
            if (foundFlag && offScreenManage.mode == SCENEMODE.NOSCENE)
            { 
                switch(CALLEMEXOffScreenGlobal.noScenePlay)
                {
                    
                    case (CALLEMEXOffScreenGlobal.NOSCENEACTION.PLAY):
                         // Resetting to NOACTION before acting means each request runs once.
                         CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.NOACTION;
                        offScreenManage.play();
                        break;
                    case (CALLEMEXOffScreenGlobal.NOSCENEACTION.STOP):
                          CALLEMEXOffScreenGlobal.noScenePlay = CALLEMEXOffScreenGlobal.NOSCENEACTION.NOACTION;
                        offScreenManage.stop();
                        break;
                    default:
                        break;

                }          

            }
                    
        }
    }

    #region PUBLIC_METHODS
    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Extended tracking counts as found here, so the model stays visible when Vuforia keeps
        // tracking the target's pose out of direct view.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("found");
			OnTrackingFound();
            foundFlag = true;
           

        }
        else
        {
            // startFlag makes the first non-found status after Start hide the model even if it was
            // never found.
            if (startFlag) {
                Debug.Log("startflag");
                startFlag = false;
                OnTrackingLost();
                
            }
            
            // If the target was found before the first non-found status, both branches run and
            // OnTrackingLost is called twice.
            if (foundFlag)
            {
                foundFlag = false;
                OnTrackingLost();
                

            }
           
        }
    }

    #endregion // PUBLIC_METHODS


    #region PRIVATE_METHODS
    private void OnTrackingFound()
    {
        // The model is shown before it plays, so it is visible when its animation starts.
        offScreenManage.show();

        switch (offScreenManage.mode)
        { 
            case (SCENEMODE.SCENE):
                 offScreenManage.play();
                break;
            case (SCENEMODE.NOSCENE):
                // This flag makes CALLEMEXFocusMode draw the play and stop buttons.
                CALLEMEXOffScreenGlobal.noSceneGUI = true;
                break;
        }
        
    }
    private void OnTrackingLost()
    {

        offScreenManage.hide();
        switch (offScreenManage.mode)
        {
            case (SCENEMODE.SCENE):
                offScreenManage.stop();
                break;
            case (SCENEMODE.NOSCENE):
                // Stop runs in both modes, so a model set playing by the buttons halts when the
                // target is lost.
                CALLEMEXOffScreenGlobal.noSceneGUI = false;
                offScreenManage.stop();
                break;
        }
       
    }
    #endregion // PRIVATE_METHODS
}
