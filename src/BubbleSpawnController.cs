using System.Collections;
using UnityEngine;

// Puts the bubble at the spawn point at the level's start, after a death and on a replay
public class BubbleSpawnController : MonoBehaviour
{
    public static BubbleSpawnController instance;

    public float respawnTime = 0.5f;
    [Header("References")]
    public Transform spawnPoint;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        Bubble.OnDie += ScheduleRespawn;
    }

    private void OnDisable()
    {
        Bubble.OnDie -= ScheduleRespawn;
    }

    private void Start()
    {
        Bubble.instance.Spawn(spawnPoint.position);
    }

    public void ScheduleRespawn()
    {
        StopAllCoroutines();
        StartCoroutine(RespawnCr());
    }

    private IEnumerator RespawnCr()
    {
        Bubble.instance.Hide();
        yield return new WaitForSeconds(respawnTime);
        Bubble.instance.Spawn(spawnPoint.position);
    }
}
