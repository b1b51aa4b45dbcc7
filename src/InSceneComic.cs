/*
 * Scene state for the comic view. Showing it hides the cutscene objects, zooms the comic camera
 * out, disables the main camera and raises OnSetVisible. Hiding it re-enables the main camera and
 * raises OnSetInvisible. Both paths run at once and return null. ExitComic runs the leave sequence
 * as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InSceneComic : InScene
{
    public static event Action<InSceneComic> OnSetVisible;
    public static event Action OnSetInvisible;
    
    public ComicCam comicCam;
    public ArmTarget robotArmTarget;
    public Transform foldOutTarget;
    public GameObject cutsceneStuff;
    public Transform zoomInTransform;
    public Book book;
    public Canvas backButtonCanvas;
    
    [Header("Properties")]
    public float timeToLoadGame;
    
    public override Coroutine SetVisibility(bool setVisible)
    {
        if (setVisible)
        {
            cutsceneStuff.SetActive(false);
            
            comicCam.ZoomOut();

            CameraManager.instance.cam.enabled = false;

            if (OnSetVisible != null)
                OnSetVisible(this);
        }
        else
        {
            cutsceneStuff.SetActive(false);

            CameraManager.instance.cam.enabled = true;

            if (OnSetInvisible != null)
                OnSetInvisible();
        }

        return null;
    }

    public void ExitComic()
    {
        StartCoroutine(ExitComicCr());
    }

    /// <summary>
    /// Steps run in order: show the cutscene objects and hide the back button, wait for the arm to
    /// fold out, zoom into zoomInTransform, wait timeToLoadGame real seconds (unaffected by
    /// timeScale), wait for the transition to cover the screen, despawn the book pages, wait one
    /// frame, then go back through SceneLoader.
    /// </summary>
    IEnumerator ExitComicCr()
    {
        cutsceneStuff.SetActive(true);
        backButtonCanvas.gameObject.SetActive(false);
        
        yield return robotArmTarget.FoldOut();
        
        Audio.Event("ui_ymer_dive_in");
        comicCam.ZoomIn(zoomInTransform.position);
        
        yield return new WaitForSecondsRealtime(timeToLoadGame);

        yield return TransitionCanvas.instance.ActivateTransition(true, true);
        
        book.DespawnPages();
        
        yield return null;
        
        SceneLoader.instance.Back();
    }
}
