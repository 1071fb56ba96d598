/*
 * Draws two hold buttons that loop or stop the Animation on the object named by the static path,
 * with positions and font size scaled from a 720x1280 reference layout.
 */
using UnityEngine;

public class CALLEMEXNoSceneControl : MonoBehaviour {
    private float m_fScreenWidth = 720f;
    private float m_fScreenHeight = 1280f;
    private float m_fScaleWidth;
    private float m_fScaleHeight;

    private static string path;

    public static void GetPath(string path1)
    {
        path = path1;
    }
    void Awake()
    {
        // On a 1080x1920 screen both factors are 1.5, so the font becomes 33 and each button
        // 150x120.
        m_fScaleWidth = Screen.width / m_fScreenWidth;
        m_fScaleHeight = Screen.height / m_fScreenHeight;

    }

    void OnGUI()
    {

        GUIStyle buttonStyle1 = new GUIStyle(GUI.skin.button);
        buttonStyle1.fontSize = Mathf.RoundToInt(22f * m_fScaleWidth);


        // RepeatButton fires on each GUI pass while held, so the lookup and Play run again on
        // every pass.
        if (GUI.RepeatButton(new Rect(Screen.width - 10 - 150 * m_fScaleWidth, Screen.height - 10 - 240 * m_fScaleHeight, 100 * m_fScaleWidth, 80 * m_fScaleHeight), "行走", buttonStyle1))
        {
            PlayAction();
        }
        if (GUI.RepeatButton(new Rect(Screen.width - 10 - 150 * m_fScaleWidth, Screen.height - 10 - 80 * m_fScaleHeight, 100 * m_fScaleWidth, 80 * m_fScaleHeight), "停止", buttonStyle1))
        {
            StopAction();
        }
    }

    void PlayAction()
    {

         // Looked up by name on every press, so the path set through GetPath must name an existing
         // object.
         gObject  = GameObject.Find(path);
        
        Animation anim = gObject.GetComponent<Animation>();
        if (anim != null)
        {
            anim.wrapMode = WrapMode.Loop;
            anim.Play(PlayMode.StopAll);

        }

    }

    void StopAction()
    {
        gObject = GameObject.Find(path);
        
        Animation anim = gObject.GetComponent<Animation>();
        if (anim != null)
        {        
            anim.Stop();
           
        }
    }

    private GameObject gObject;
}
