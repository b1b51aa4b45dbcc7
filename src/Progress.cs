/*
 * Builds a row of progression dots and broadcasts a progress value every frame for them to react
 * to. Showing an in-scene comic creates one dot per comic frame and makes progress follow the
 * book's transition value. Level mode instead creates dots for the levels in the comic sequence
 * and reports the current level number. Each rebuild destroys the previous dots. When the comic
 * progression is ready, the row is cleared and progress stops changing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Progress : MonoBehaviour
{
    public static event Action<float> OnProgress;
    public GameObject progressDotPrefab;

    [Header("References")]
    public Transform progressDotParent;

    private State _state;
    private Book _book;
    private float _progress;

    private List<ProgressionDot> _progressionDots = new List<ProgressionDot>();

    private enum State
    {
        none,
        level,
        comic
    }

    private void Awake() {
        ComicLoader.OnComicProgressionReady += HandleComicProgressionReady;
        InSceneComic.OnSetVisible += HandleLoadComic;
    }

    private void OnDestroy() {
        ComicLoader.OnComicProgressionReady -= HandleComicProgressionReady;
        InSceneComic.OnSetVisible -= HandleLoadComic;
    }

    private void Update() {
        switch (_state) {
            case State.none:
                break;
            case State.level:
                // The level number lines up with dots placed from previousComicLevel, so the
                // current level's dot gets a distance of 0.
                _progress = CurrentLevel.levelInfo.levelNum;
                break;
            case State.comic:
                _progress = _book.transition;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // OnProgress fires every frame, even in the none state, repeating the last value.
        OnProgress?.Invoke(_progress);
    }

    private void HandleComicProgressionReady() {
        Clear();
        SetState(State.none);
    }

    private void MakeLevelProgressionDots() {
        Clear();
        for (int a = 0; a < ComicLoader.instance.numberOfLevelsInSequence; a++) {
            var dot = Instantiate(progressDotPrefab, progressDotParent).GetComponent<ProgressionDot>();
            // Dots sit at previousComicLevel, previousComicLevel + 1, and so on, one per level in
            // the sequence.
            dot.Init(ComicLoader.instance.previousComicLevel + a);
            _progressionDots.Add(dot);
        }
        SetState(State.level);
    }

    private void HandleUnloadInSceneLevel() {
        Clear();
        SetState(State.none); 
    }

    private void HandleLoadComic(InSceneComic inSceneComic) {
        Clear();
        _book = inSceneComic.book;
        _progress = 0f;
        // Comic dots sit at 0, 1, 2 and so on, one per frame, and are compared against the book's
        // transition value.
        for (int a = 0; a < _book.currentComic.frames.Length; a++) {
            var dot = Instantiate(progressDotPrefab, progressDotParent).GetComponent<ProgressionDot>();
            dot.Init(a);
            _progressionDots.Add(dot);
        }
        SetState(State.comic);
    }
    
    private void HandleUnloadComic() {
        Clear();
        SetState(State.none);
    }

    /// <summary>
    /// Destroying a dot's object also unsubscribes it, since each dot drops its handler in
    /// OnDisable.
    /// </summary>
    private void Clear() {
        foreach (var progressionDot in _progressionDots) {
            Destroy(progressionDot.gameObject);
        }
        _progressionDots.Clear();
    }

    private void SetState(State newState) {
        _state = newState;
    }
}
