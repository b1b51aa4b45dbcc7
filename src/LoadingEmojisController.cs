/*
 * Pops up to two speech bubbles with emojis for a level while loading, and hides them afterwards.
 * Awake shrinks both bubbles and turns the canvas off. Activate fills and scales in each bubble
 * that has a sequence, and Deactivate scales both out, disabling the canvas when the second
 * finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingEmojisController : MonoBehaviour
{
    public Ease inEase, outEase;
    [Header("Assets")]
    public EmojiSequenceSetSO emojis;

    [Header("References")]
    public Image bubble1Image;
    public Image bubble2Image;
    public Image emoji1Image;
    public Image emoji2Image;
    public Canvas canvas;

    private void Awake() {
        bubble1Image.transform.localScale = Vector3.zero;
        bubble2Image.transform.localScale = Vector3.zero;
        canvas.enabled = false;
    }

    public void Activate(LevelInfo levelInfo) {
        canvas.enabled = true;

        // The boolean picks which of the level's two sequences to ask for. A missing sequence
        // leaves that bubble at zero scale.
        var emojiSequence1 = emojis.GetSequence(levelInfo, true);
        if (emojiSequence1) {
            emoji1Image.sprite = emojiSequence1.emoji;
            bubble1Image.transform.DOScale(1f, 0.3f).SetUpdate(true).SetEase(inEase);
            Audio.Event("ui_back");
        }

        var emojiSequence2 = emojis.GetSequence(levelInfo, false);
        if (emojiSequence2) {
            emoji2Image.sprite = emojiSequence2.emoji;
            // The second bubble scales to -1 on x, so it appears mirrored, and starts 0.2 s after
            // the first. SetUpdate(true) runs these tweens on unscaled time.
            bubble2Image.transform.DOScale(new Vector3(-1, 1, 1), 0.3f).SetUpdate(true).SetDelay(0.2f).SetEase(inEase);
        }
    }

    public void Deactivate() {
        bubble1Image.transform.DOScale(0f, 0.3f).SetUpdate(true).SetEase(outEase);
        // Only the second bubble's tween turns the canvas off, and it ends last because of its 0.2
        // s delay.
        bubble2Image.transform.DOScale(0f, 0.3f).SetUpdate(true).SetDelay(0.2f).SetEase(outEase).OnComplete(() => {
            canvas.enabled = false;
        });
    }
}
