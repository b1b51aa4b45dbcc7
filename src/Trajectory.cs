/*
 * Predicts and draws the bubble's jump arc. Render samples a parabola from the start position and
 * impulse, circle-casts each step against ground, and stops at the first hit or the current length
 * cap, writing the points to the LineRenderer, placing the shadow at the hit and returning the
 * shot's legality and danger. SetPrecision grows that cap over successive drag frames, and
 * StopRender hides the line, shrinks the shadow and can lock the last arc for
 * GetExpectedYPosition. RegisterTrajectory components crossed by the arc stay registered while on
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Draws and predicts the trajectory
public class Trajectory : MonoBehaviour
{
    public static System.Action<float> OnSetPrecision;
    
    public static Trajectory            instance;

    public int                     vertexCount;                // Total consecutive points to render
    /// <summary>
    /// Seconds of flight between consecutive points.
    /// </summary>
    public float                   timeScale;
    public float                   minimumShot = 0.1f;         // Minimum force in percentage for a legal shot
    public float                   maxLength;
    public float                   waterMaxLength = 3f;        // Maximum length of trajectory while in water
    public LayerMask               groundLayerUp;
    public LayerMask               groundLayerDown;
    public LayerMask               registerOnlyLayer;
    /// <summary>
    /// A first-segment hit closer than this, while attached, makes the shot illegal.
    /// </summary>
    public float                   minimumLegalLengthWhileAttached;
    public float                   maximumEndWidth;
    public float                   minimumEndWidth;

    [HideInInspector]
    public Vector3[]               positions;

    /// <summary>
    /// Parked at (100, 100) whenever it should not be visible.
    /// </summary>
    public Transform               shadowBirdie;
    public Color                   activeColor;
    public Color                   inactiveColor;

    private LineRenderer           _lineRenderer;
    private float                  _gravity;
    /// <summary>
    /// Current length cap, eased toward maxLength or waterMaxLength by SetPrecision and zeroed by
    /// StopRender.
    /// </summary>
    private float                  _actualMaxLength;
    private Material               _material;
    private float                  _currentPrecision;
    private bool _didMaxHeight;
    
    /// <summary>
    /// Objects currently registered; _renderRegisterTrajectories collects those found by the
    /// present render, and UpdateRegisterTrajectory reconciles the two.
    /// </summary>
    private List<RegisterTrajectory> _currentRegisterTrajectories = new List<RegisterTrajectory>();
    private List<RegisterTrajectory> _renderRegisterTrajectories = new List<RegisterTrajectory>();
    
    // Cached for yPos so we don't have to recalculate constantly
    private float                  _x0, _x1;
    /// <summary>
    /// Arc coefficients: x = x0 + x1 t and y = y0 + y1 t + y2 t².
    /// </summary>
    private float                  _y0, _y1, _y2;
    // Locked version of the same parameters so we can check with unlocked values
    private float                  _x0Locked, _x1Locked;
    private float                  _y0Locked, _y1Locked, _y2Locked;


    private void Awake()
    {
        instance        = this;
        _lineRenderer   = GetComponent<LineRenderer>();
        positions       = new Vector3[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
            positions[i] = Vector3.zero;
        }
        _lineRenderer.SetPositions(positions);
        _lineRenderer.positionCount = vertexCount;
        _lineRenderer.sortingOrder  = 10;
        // sharedMaterial, so the color changes below apply to every renderer using this material.
        _material = _lineRenderer.sharedMaterial;
    }

    private void Start()
    {
        StopRender();
    }

    private void Update()
    {
        // Half the scaled gravity is the t² coefficient; e.g. gravity -9.81 with scale 2 gives
        // -9.81.
        _gravity = Physics2D.gravity.y * Bubble.instance.currentGravityScale / 2f;
    }

    private void OnEnable()
    {
        shadowBirdie.position = 100 * Vector2.one;
    }

    public void StopRender(bool lockParameters = false)
    {

        _currentPrecision   = 0f;
        _actualMaxLength    = 0f;
        _lineRenderer.positionCount = 0;
        // The shadow shrinks over half a second and is then parked; the next Render stops this
        // coroutine and resets its scale.
        StartCoroutine(AnimateShadowCr());
        
        _renderRegisterTrajectories.Clear();
        // With the render list cleared, this deregisters every highlighted object.
        UpdateRegisterTrajectory();
        _didMaxHeight = false;
        
        if (lockParameters)
        {
            // Locked only on request, so GetExpectedYPosition keeps describing the fired arc while
            // new aims overwrite the live coefficients.
            _x0Locked = _x0;
            _y2Locked = _y2;
            _x1Locked = _x1;
            _y0Locked = _y0;
            _y1Locked = _y1;
        }
    }

    public PredictedShotInfo Render(Vector2 startPosition, Vector2 impulse)
    {
        StopAllCoroutines();
        
        _renderRegisterTrajectories.Clear();

        PredictedShotInfo predictedShotInfo = new PredictedShotInfo
        {
            shotType = ShotType.normal,
            isDangerous = false
        };

        shadowBirdie.localScale = Vector3.one;

        float       currentLength = 0f;
        _x0 = startPosition.x;
        // Impulse over mass is the launch velocity; e.g. impulse (4, 6) on mass 2 gives x1 2 and
        // y1 3.
        _x1 = impulse.x / Bubble.instance.rb.mass;
        _y0 = startPosition.y;
        _y1 = impulse.y / Bubble.instance.rb.mass;
        _y2 = _gravity;

        shadowBirdie.position = 100 * Vector2.one;
        int i;
        for (i = 0; i < vertexCount; i++)
        {
            float t = i * timeScale;
            positions[i] = new Vector2(_x0 + _x1 * t, _y0 + _y1 * t + _y2 * t * t);

            if (i > 0)
            {
                Vector2 direction = positions[i] - positions[i - 1];
                float magnitude = direction.magnitude;

                // Rising segments test groundLayerUp and falling ones groundLayerDown.
                LayerMask nextGroundLayer = direction.y > 0f ? groundLayerUp : groundLayerDown;

                // Sum length so far
                currentLength += magnitude;

                // The cast uses the bubble radius, so the path stops where the bubble's edge would
                // touch.
                RaycastHit2D hit = Physics2D.CircleCast(positions[i - 1], Bubble.instance.actualRadius, direction,
                    magnitude, nextGroundLayer);
                
                // Special update for double jumps
                if(ShotManager.instance.normalJumps>0)
                {
                    // Registered objects are only highlighted while a normal jump remains.
                    RaycastHit2D registerHit = Physics2D.CircleCast(positions[i - 1], Bubble.instance.actualRadius, direction, magnitude, registerOnlyLayer);

                    // Highlight everything along the way that's registered - doubleJumpHighlight
                    if (registerHit)
                    {
                        RegisterTrajectory rt = registerHit.collider.GetComponent<RegisterTrajectory>();
                        if (rt)
                        {
                            AddRegisterTrajectory(rt);
                        }
                    }
                }
                
                // Stop if we're reaching max allowed
                if (currentLength > _actualMaxLength || hit)
                {
                    // Last segment case (or we've gone too far)
                    Vector3 normalDirection = direction / magnitude;
                    // currentLength - magnitude + hit.distance is the path length up to the hit;
                    // e.g. 4 before the segment plus 0.3 gives 4.3, a hit under a cap of 4.5,
                    // while a hit past the cap is trimmed back to the cap instead.
                    if (hit && currentLength - magnitude + hit.distance < _actualMaxLength)
                    {
                        // Get a normal hit ricochet double-jumpable if we can
                        if(ShotManager.instance.normalJumps>0)
                        {
                            predictedShotInfo.registerTrajectory = hit.collider.GetComponent<RegisterTrajectory>();
                            if (predictedShotInfo.registerTrajectory)
                            {
                                AddRegisterTrajectory(predictedShotInfo.registerTrajectory);
                            }
                        }
                        
                        // Any layer whose name begins with Deadly marks the shot dangerous without
                        // making it illegal.
                        if(LayerMask.LayerToName(hit.collider.gameObject.layer).StartsWith("Deadly"))
                        {
                            predictedShotInfo.isDangerous = true;
                        }

                        // A dot above 0.9 means the hit surface faces almost the same way as the
                        // surface the bubble is attached to.
                        float dot = Vector2.Dot(hit.normal, Bubble.instance.attachNormal);
                        bool isRejumpable = predictedShotInfo.registerTrajectory && predictedShotInfo.registerTrajectory.isRejumpable;
                        
                        // If we're attached to a wall, and we're hitting one at 0.9 dot product, move forward so we bounce correctly
                        if(!isRejumpable && ShotManager.instance.normalJumps > 0 && dot>0.9f && Mathf.Abs(positions[i].x - _x0)<0.5f
                           && Mathf.Abs(Bubble.instance.attachNormal.x) > 0.5f)
                        {
                            // Reached when the end point lies within 0.5 horizontally of the start
                            // and the attached surface is mostly vertical; the end is pushed 3
                            // units on and the shot marked illegal.
                            positions[i] += normalDirection * 3f;
                            predictedShotInfo.shotType  = ShotType.notLegal;
                        }
                        // Switch off our highlight if we're hitting a wall right after we start
                        else if (!isRejumpable && i == 1 && hit.distance <
                                 minimumLegalLengthWhileAttached && Bubble.instance.attachedToTransform)
                        {
                            positions[1] += normalDirection * 3f;
                            predictedShotInfo.shotType  = ShotType.notLegal;
                        }
                        else
                        {
                            // Normal point determines how much of the vector we draw
                            shadowBirdie.position = hit.distance * normalDirection + positions[i-1];
                            // The shadow is centred at the contact point along the segment and
                            // becomes the final vertex.
                            positions[i] = shadowBirdie.position;
                        }
                    }
                    else
                    {
                        // Move back so it matched the maximum length
                        positions[i] = positions[i] - normalDirection  * (currentLength - _actualMaxLength);                        
                    }

                    // i stays at the stopping index, so i + 1 points are drawn; without a break i
                    // ends at vertexCount and all points are drawn.
                    break;
                }
            }
        }

        // Registers objects newly on the arc and deregisters those it no longer crosses.
        UpdateRegisterTrajectory();

        // Get direction so we can draw the line better for collisions
        positions[0]        += (positions[1] - positions[0]).normalized;
        
        // Also dangerous if we're super off - stop potential out of bounds sploonching
        if (currentLength > 20f)
        {
            // A path over 20 units is flagged dangerous even without a deadly hit.
            predictedShotInfo.isDangerous = true;
        }

        // set not legal/legal based on trajectory for shot type
        if (_currentPrecision < minimumShot)
            predictedShotInfo.shotType = ShotType.notLegal;

        // Legal shots use activeColor only while a normal jump remains; illegal ones fall through
        // to inactiveColor and a hidden shadow.
        if (predictedShotInfo.shotType == ShotType.normal)
        {
            if (ShotManager.instance.normalJumps > 0)
            {
                _material.color = activeColor;
            }
            else
            {
                _material.color = inactiveColor;
            }

            _lineRenderer.positionCount = Mathf.Min(i + 1, vertexCount);
            _lineRenderer.SetPositions(positions);

            return predictedShotInfo;
        }

        _material.color = inactiveColor;
        _lineRenderer.positionCount = Mathf.Min(i + 1, vertexCount);
        _lineRenderer.SetPositions(positions);
        shadowBirdie.position = 100 * Vector3.one;
        return predictedShotInfo;
    }

    // Increase rendering depending on drag
    public void SetPrecision(float precision)
    {
        _currentPrecision = precision;

        _lineRenderer.endWidth  = minimumEndWidth;

        // Below minimumShot the cap drops to zero, so Render trims the first segment back to the
        // start point and marks the shot illegal.
        if (precision < minimumShot)
        {
            _actualMaxLength = 0f;
        }
        else if (Bubble.instance.isInWater)
        {
        _actualMaxLength = Mathf.Lerp(_actualMaxLength, waterMaxLength, 0.25F);
        }
        else
        {
            // Each call moves the cap 10% of the remaining way (25% in water), so with maxLength
            // 10 it reads 1, 1.9, 2.71 after three calls.
            _actualMaxLength = Mathf.Lerp(_actualMaxLength, maxLength, 0.1F);
        }

        if (OnSetPrecision != null) OnSetPrecision(precision);
    }

    // Represents the predicted ypos depending on x - for highlighting slomo
    public float GetExpectedYPosition(float x)
    {
        // Inverts x = x0 + x1 t to find t, then evaluates y on the locked arc.
        float t = (x - _x0Locked) / _x1Locked;
        return _y0Locked + _y1Locked * t + _y2Locked * t * t;
    }

    private void AddRegisterTrajectory(RegisterTrajectory rt)
    {
        if (!_renderRegisterTrajectories.Contains(rt))
        {
            _renderRegisterTrajectories.Add(rt);
        }
    }

    private void UpdateRegisterTrajectory()
    {
        // Deregister any ones we've left
        for (int i = _currentRegisterTrajectories.Count - 1; i >= 0; i--)
        {
            // Walking backwards keeps indices valid while removing.
            if (!_renderRegisterTrajectories.Contains(_currentRegisterTrajectories[i]))
            {
                _currentRegisterTrajectories[i].Deregister();
                _currentRegisterTrajectories.RemoveAt(i);
            }
        }

        // Register new ones
        for (int i = 0; i < _renderRegisterTrajectories.Count; i++)
        {
            // Each object gets Register once on entering the arc and Deregister once on leaving.
            if (!_currentRegisterTrajectories.Contains(_renderRegisterTrajectories[i]))
            {
                _renderRegisterTrajectories[i].Register();
                _currentRegisterTrajectories.Add(_renderRegisterTrajectories[i]);
            }
        }
        
    }

    private IEnumerator AnimateShadowCr()
    {
        for (float t = 0f; t < 0.5f; t += Time.deltaTime)
        {
            // Uses scaled deltaTime, so the shrink slows during slow motion.
            shadowBirdie.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t/0.5f);
            yield return null;
        }
        
        shadowBirdie.position = 100 * Vector2.one;
        
    }
}
