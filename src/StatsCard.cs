/*
 * Displays one world's saved progress: gems, challenges, in-game time, real time, jumps and the
 * world's organ sprite. It redraws on Init and again whenever the localization event fires while
 * the card is enabled. Click gives tap feedback only.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StatsCard : MonoBehaviour
{
	public Sprite[] organSprites;

	public Sprite superGemSprite;

	[Header("References")]
	public Text timeText;
	public Text realtimeText;
	public Text jumpText;
	public Text gemsText;
	public Text challengeText;

	public Image organImage;

	public GameObject challengeArea;

	public Image gemImage;

	private ProgressLoaderSaver.WorldProgress _worldProgress;

	public void Init(ProgressLoaderSaver.WorldProgress worldProgress)
	{
		_worldProgress = worldProgress;
		Redraw();
	}

	private void Redraw()
	{
		// Gems and challenges are shown against fixed totals. Times are shown with two decimals,
		// so 83.456 shows as 83.46.
		gemsText.text = $"{_worldProgress.gems}/96";
		challengeText.text = $"{_worldProgress.challengesCompleted}/16";
		timeText.text = $"{_worldProgress.totalTime:F2}";
		realtimeText.text = $"{_worldProgress.totalRealtime:F2}";
		jumpText.text = $"{_worldProgress.totalJumps}";
		// organSprites is indexed by world number, so it needs an entry at every worldNum a card
		// can show.
		organImage.sprite = organSprites[_worldProgress.worldNum];

		// The challenge count is hidden unless challenge mode is enabled in FeaturesManager.
		challengeArea.SetActive(FeaturesManager.instance.enableChallengeMode);

		// The gem icon becomes the super-gem sprite once superGems reaches 32.
		if (_worldProgress.superGems >= 32)
		{
			gemImage.sprite = superGemSprite;
		}
	}

	private void OnEnable()
	{
		// The subscription is tied to enable and disable, so disabled cards do not redraw on
		// language changes.
		LocalizationManager.OnLocalizeEvent += Redraw;
	}

	private void OnDisable()
	{
		LocalizationManager.OnLocalizeEvent -= Redraw;
	}

	public void Click()
	{
		organImage.transform.DOPunchScale(Vector3.one * 0.2f, 0.1f);
		
		Audio.Event("ui_var_interact");
	}
}
