/*
 * Controls one model for the trackable handler. play starts its audio clip and loops every
 * Animation on this object, and stop halts both. show and hide switch the renderers and colliders
 * across the parent's whole hierarchy. mode tells the handler whether to play on detection or wait
 * for the no-scene buttons.
 */
using UnityEngine;

public class CALLEMEXOffScreenManage : MonoBehaviour {
    //camera display mode, including scene and noscene mode

    [System.Serializable]
    public class OffScreenTransform
    {
        public Vector3 Postion;
        public Vector3 Rotation;
        public Vector3 Scale;
    }
    /// <summary>
    /// SCENE plays as soon as the target is found; NOSCENE waits for the play and stop buttons.
    /// </summary>
    public CALLEMEXTrackableEventHandler.SCENEMODE mode;

    //model audio
    public AudioClip myClip;
    public AudioSource mySource;

    //all hide object renderer and collider are out of scene
    public GameObject emptyParent;
    //all show object renderer and collider are in the world
    private GameObject targetParent;

    public OffScreenTransform offScreenTranform;
    public GameObject getParent()
    {
        // Requires a parent, because transform.parent is null at the root.
        return transform.parent.gameObject;
    }

    public GameObject getEmptyParent()
    {
        return emptyParent;
    }

    public void setParent(GameObject go)
    {
        transform.parent = go.transform;
    }

    public void setTargetParent(GameObject go)
    {
        targetParent = go;
    }

    public GameObject getTargetParent()
    {
        return targetParent;
    }


    /// <summary>
    /// Setting the clip before Play means the audio restarts from the beginning on every call.
    /// </summary>
    public void play()
    {
        GameObject go = gameObject;
        if (go != null)
        {
            //audio play
            if (mySource != null && myClip != null)
            {
                mySource.clip = myClip;
                mySource.Play();
            }           
          	
            // GetComponents looks only at this object, not its children.
            Animation[] anims = go.GetComponents<Animation>();
            foreach(Animation anim in anims)
            { 
              if (anim != null)
              {
                // Loop mode keeps each animation running until stop is called.
                anim.wrapMode = WrapMode.Loop;
                anim.Play();                
              }
            }
        }
    }

    public void stop()
    {

        GameObject go = gameObject;
        if (go != null)
        {
            // Audio is stopped whenever a source is set, while play also needs a clip.
            if (mySource != null)
            {
                mySource.Stop();
            }
            Animation[] anims = go.GetComponents<Animation>();

            foreach (Animation anim in anims)
            {
                if (anim != null)
                {
                    anim.Stop();
                    
                }
            }            
        }
    }

    public void show()
    {
        GameObject p = getParent();

        // Working from the parent includes this object's siblings, and the true argument includes
        // inactive children.
        Renderer[] rendererComponents = p.GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = p.GetComponentsInChildren<Collider>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }
    }

    /// <summary>
    /// Only the components are disabled and the objects stay active, so their scripts keep running.
    /// </summary>
    public void hide()
    {
        GameObject p = getParent();
        Renderer[] rendererComponents = p.GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = p.GetComponentsInChildren<Collider>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }
    }
}
