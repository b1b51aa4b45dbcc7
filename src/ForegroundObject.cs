/*
 * Gives each enabled foreground object a random offset within randomRadius and a sprite chosen by
 * a GrabBag index.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ForegroundObject : MonoBehaviour
{
    private static GrabBag grabbag;

    public float randomRadius;
    public SpriteRenderer spriteRenderer;
    public Sprite[] randomSprites;

    private void Awake()
    {
        // The bag is static, so the first instance's sprite count sizes it for every instance.
        if (grabbag == null)
        {
            grabbag = new GrabBag(randomSprites.Length);
        }
    }

    void OnEnable()
    {
        Draw();
    }

    public void Draw()
    {
        spriteRenderer.transform.localPosition = Random.insideUnitCircle * randomRadius;
                
        spriteRenderer.sprite = randomSprites[grabbag.Grab()];
    }
}
