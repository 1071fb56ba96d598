/*
 * Static state shared by the overlay GUI and the tracking handler: a pending no-scene action,
 * button visibility and the quit message id.
 */
using UnityEngine;

public class CALLEMEXOffScreenGlobal : MonoBehaviour {

    public enum NOSCENEACTION { PLAY, STOP, NOACTION};

    public static NOSCENEACTION noScenePlay = NOSCENEACTION.NOACTION;
    public const int MESSAGE_QUIT = 1;
    public static bool noSceneGUI = false;

    }
