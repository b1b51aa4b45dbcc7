/*
 * Rebuilds the stats cards every time InSceneMenu.OnSetVisible fires. Old cards are destroyed and
 * one card is created for each world whose completed levels reach that world's level count. The
 * lock card is shown only when no card was made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsSpawner : MonoBehaviour
{
	[Header("Assets")]
	public GameObject statsCardPrefab;

	[Header("References")]
	public Transform parentTransform;

	public GameObject lockCard;

	private List<StatsCard> _statsCards = new List<StatsCard>();

	private void Awake()
	{
		// The subscription lasts from Awake to OnDestroy, so cards are redrawn even while this
		// object is inactive.
		InSceneMenu.OnSetVisible += Draw;
	}

	private void OnDestroy()
	{
		InSceneMenu.OnSetVisible -= Draw;
	}

	private void Draw()
	{
		// Destroy takes effect at the end of the frame, but the list is cleared right away so the
		// new cards replace the old ones.
		foreach (var statsCard in _statsCards)
		{
			Destroy(statsCard.gameObject);
		}

		_statsCards.Clear();
		
		// The loop starts at world 1 and stops at the lower of worldCount - 1 and lastWorld. With
		// worldCount 5 and lastWorld 3, worlds 1 to 3 are checked.
		for (var i = 1; i < BlueprintHolder.worldCount && i <= FeaturesManager.instance.lastWorld; i++)
		{
			var worldProgress = ProgressLoaderSaver.GetWorldProgress(i);
			if (worldProgress.levelsCompleted >= BlueprintHolder.levelCount[i])
			{
				var statsCard = Instantiate(statsCardPrefab, parentTransform).GetComponent<StatsCard>();
				statsCard.Init(worldProgress);
				_statsCards.Add(statsCard);
			}
		}
		
		lockCard.SetActive(_statsCards.Count == 0);
	}
}
