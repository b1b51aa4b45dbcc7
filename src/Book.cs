using System.Collections.Generic;
using UnityEngine;

// The comic as a book: a page per frame, turned one by one; the last page leads on to the level
public class Book : MonoBehaviour
{
    public float pageSpacing = 0.1f;
    public float turnSpeed = 2f;
    [Header("Assets")]
    public GameObject pagePrefab;

    public ComicSO currentComic { get; private set; }
    public float transition { get; private set; }

    private readonly List<GameObject> _pages = new List<GameObject>();
    private int _turnedPages;

    private void OnEnable()
    {
        currentComic = ComicLoader.instance.currentComic;
        SpawnPages();
    }

    private void SpawnPages()
    {
        DespawnPages();
        transition = 0f;
        _turnedPages = 0;
        for (int i = 0; i < currentComic.frames.Length; i++)
        {
            var page = Instantiate(pagePrefab, transform);
            page.GetComponentInChildren<SpriteRenderer>().sprite = currentComic.frames[i];
            if (i == currentComic.frames.Length - 1)
            {
                page.AddComponent<PageToNext>();
            }
            _pages.Add(page);
        }
        PlacePages();
    }

    public void Click()
    {
        if (_turnedPages < _pages.Count)
        {
            _turnedPages++;
            Audio.Event("ui_page_turn");
        }
    }

    private void Update()
    {
        var step = turnSpeed * Time.unscaledDeltaTime;
        transition = Mathf.Clamp(_turnedPages, transition - step, transition + step);
        PlacePages();
    }

    // A page lies behind the ones before it until it is turned, then leaves the view
    private void PlacePages()
    {
        for (int i = 0; i < _pages.Count; i++)
        {
            _pages[i].transform.localPosition = new Vector3(0, 0, (i - transition) * pageSpacing);
            _pages[i].SetActive(i + 1 > transition);
        }
    }

    public void DespawnPages()
    {
        foreach (var page in _pages)
        {
            Destroy(page);
        }
        _pages.Clear();
    }
}
