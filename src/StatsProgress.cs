/*
 * Fills the stats image by the total saved progress. The fill is recomputed each time the object
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StatsProgress : MonoBehaviour 
{
    [Header("References")]
    public Image statsImage;

    public Localize localize;

    void OnEnable () 
    {
        statsImage.fillAmount = ProgressLoaderSaver.GetTotalProgress();
    }
}
