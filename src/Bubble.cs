/*
 * Physics moves the bubble, and each collision's layer name decides whether it dies, bounces or
 * comes to rest on what it hit. Jump first frees it from any wall, then applies the shot. Resting
 * makes the body kinematic and stopped; Hide does the same and also blocks jumps and collisions
 * until Spawn makes it visible and dynamic again. Static events tell other components about
 * spawns, deaths, wall hits, bounces and special sticks. Water triggers only set a flag that other
 * code reads.
 */
using System;
using UnityEngine;

// The player: jumps when shot, sticks to walls, bounces, dies on deadly things
public class Bubble : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the bubble that wakes last is the one other components reach.
    /// </summary>
    public static Bubble instance;

    public static event Action OnSpawn;
    public static event Action OnDie;
    public static event Action OnHitWall;
    public static event Action<Vector2> OnBounce;
    public static event Action OnStickSpecial;

    [Header("References")]
    public Rigidbody2D rb;
    public CircleCollider2D circleCollider;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Contact normal of the surface the bubble rests on; zero while it is free.
    /// </summary>
    public Vector2 attachNormal { get; private set; }
    public Transform attachedToTransform { get; private set; }
    public bool isHidden { get; private set; }
    public bool isInWater { get; private set; }

    public float currentGravityScale
    {
        get { return rb.gravityScale; }
    }

    /// <summary>
    /// Only the x scale is used: a radius of 0.5 at a scale of 2 gives 1.
    /// </summary>
    public float actualRadius
    {
        get { return circleCollider.radius * transform.lossyScale.x; }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns false and changes nothing while hidden. Otherwise the old velocity is cleared so
    /// that the impulse alone sets the new one: an impulse of (0, 5) on a mass of 1 gives a
    /// velocity of (0, 5).
    /// </summary>
    public bool Jump(Vector2 impulse)
    {
        if (isHidden)
        {
            return false;
        }
        Detach();
        rb.velocity = Vector2.zero;
        rb.AddForce(impulse, ForceMode2D.Impulse);
        Audio.Event("bubble_jump");
        return true;
    }

    /// <summary>
    /// Detach makes the body dynamic again after Hide made it kinematic. OnSpawn fires last, so
    /// listeners find the bubble already placed and visible.
    /// </summary>
    public void Spawn(Vector3 position)
    {
        transform.position = position;
        Detach();
        rb.velocity = Vector2.zero;
        isHidden = false;
        spriteRenderer.enabled = true;
        if (OnSpawn != null) OnSpawn();
    }

    /// <summary>
    /// Kinematic with zero velocity, so gravity cannot move the invisible bubble.
    /// </summary>
    public void Hide()
    {
        isHidden = true;
        spriteRenderer.enabled = false;
        rb.isKinematic = true;
        rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// Hide runs before OnDie, so any listener, such as the respawn, finds the bubble already
    /// hidden.
    /// </summary>
    private void Die()
    {
        Audio.Event("bubble_die");
        Hide();
        if (OnDie != null) OnDie();
    }

    /// <summary>
    /// The wall's transform is kept, and the kinematic body with zero velocity stays where it
    /// touched.
    /// </summary>
    private void Attach(Transform wall, Vector2 normal)
    {
        attachedToTransform = wall;
        attachNormal = normal;
        rb.isKinematic = true;
        rb.velocity = Vector2.zero;
    }

    private void Detach()
    {
        attachedToTransform = null;
        attachNormal = Vector2.zero;
        rb.isKinematic = false;
    }

    // The other object's layer says what it is: Deadly..., Bouncy..., StickySpecial..., else a wall to stick to
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A hidden bubble ignores every collision.
        if (isHidden) return;
        var layerName = LayerMask.LayerToName(collision.gameObject.layer);
        // Only the first contact's normal is used for a bounce or a stick.
        var normal = collision.GetContact(0).normal;
        if (layerName.StartsWith("Deadly"))
        {
            Die();
        }
        else if (layerName.StartsWith("Bouncy"))
        {
            // A bounce does not attach: the physics response goes on and listeners get the normal.
            Audio.Event("bubble_bounce");
            if (OnBounce != null) OnBounce(normal);
        }
        else if (layerName.StartsWith("StickySpecial"))
        {
            // Attaches like a plain wall, but plays no stick sound and raises OnStickSpecial
            // instead of OnHitWall.
            Attach(collision.collider.transform, normal);
            if (OnStickSpecial != null) OnStickSpecial();
        }
        else
        {
            Attach(collision.collider.transform, normal);
            Audio.Event("bubble_stick");
            if (OnHitWall != null) OnHitWall();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer).StartsWith("Water"))
        {
            isInWater = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer).StartsWith("Water"))
        {
            isInWater = false;
        }
    }
}
