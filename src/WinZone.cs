/*
 * Ends a level when a collider carrying a Bubble enters this trigger: it plays the win sound,
 * raises OnPreWinLevel, and after winDelay seconds loads completeScene when
 * CurrentLevel.CheckNextLevel returns true, otherwise endScene. _isWon blocks repeated wins until
 * Bubble.OnSpawn clears it, and the handler is subscribed only while this component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class WinZone : MonoBehaviour
{
    public static event Action OnPreWinLevel;

    public float winDelay = 0.5f;
    [Header("Assets")]
    public SceneSO completeScene;
    public SceneSO endScene;

    private bool _isWon;

    private void OnEnable()
    {
        Bubble.OnSpawn += HandleSpawn;
    }

    private void OnDisable()
    {
        Bubble.OnSpawn -= HandleSpawn;
    }

    private void HandleSpawn()
    {
        _isWon = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_isWon || !other.GetComponent<Bubble>()) return;
        _isWon = true;
        Audio.Event("lvl_win");
        if (OnPreWinLevel != null) OnPreWinLevel();
        StartCoroutine(WinCr());
    }

    // After the last level the end scene and its credits follow in place of the completion
    private IEnumerator WinCr()
    {
        yield return new WaitForSeconds(winDelay);
        if (CurrentLevel.CheckNextLevel())
            SceneLoader.instance.LoadScene(completeScene, false);
        else
            SceneLoader.instance.LoadScene(endScene);
    }
}
