using System;
using System.Collections;
using UnityEngine;

public class WinZone : MonoBehaviour
{
    public static event Action OnPreWinLevel;

    public float winDelay = 0.5f;
    [Header("Assets")]
    public SceneSO completeScene;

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

    private IEnumerator WinCr()
    {
        yield return new WaitForSeconds(winDelay);
        SceneLoader.instance.LoadScene(completeScene, false);
    }
}
