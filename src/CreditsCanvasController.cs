/*
 * Drives the post-match progress screen. It shows the level, the experience bar, the level bonuses
 * and the credit total, all read from GameManager, and animates changes to experience and credits.
 * IncreaseExperience and ChangeCredits start coroutines that update GameManager values and the UI
 * frame by frame. Those coroutines share coinAudio and the audioIsPlaying flag, and each chain
 * ends with GameManager.Save.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class CreditsCanvasController : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently awakened instance, which is the one other scripts reach for.
    /// </summary>
    public static CreditsCanvasController creditsCanvasController;

    [HideInInspector]
    public bool didLevelUp;

    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Slider expSlider;
    [SerializeField]
    private Text movementSpeedDescription;
    [SerializeField]
    private Text matchBonusDescription;
    [SerializeField]
    private Text creditsText;

    [SerializeField]
    private AudioSource coinAudio;

    private bool audioIsPlaying;

    private void Awake()
    {
        creditsCanvasController = this;
    }

    private void Start()
    {
        SetSlider();

        creditsText.text = GameManager.gameManager.credits.ToString();
    }

    private void SetSlider()
    {
        levelText.text = GameManager.gameManager.level.ToString();
        // The bar needs twice the level in points, e.g. level 3 fills at 6.
        expSlider.maxValue = GameManager.gameManager.level * 2;
        expSlider.value = GameManager.gameManager.experience;
        movementSpeedDescription.text = "<b>+" + Math.Floor(GameManager.gameManager.level / 2.0f).ToString() + "%</b> Movement Speed";
        // At level 5 these read floor(2.5) = 2% speed and floor(4 / 2) × 10 = 20 CR.
        matchBonusDescription.text = "<b>+" + (Math.Floor((GameManager.gameManager.level - 1) / 2.0f) * 10).ToString() + " CR</b> Match Bonus";
    }

    public void IncreaseExperience(int change)
    {
        StartCoroutine(IncreaseExperienceCoroutine(change));
    }

    //this looks weird because we call it recursively if change == 2 to accomadate for two match scores being saved, so the experience rises faster
    public IEnumerator IncreaseExperienceCoroutine(int change)
    {
        // The stored point is added at once, while the bar takes about 100 frames to rise by 0.01
        // per frame.
        GameManager.gameManager.experience++;

        coinAudio.Play();

        for (float i = 0f; i < 1f; i += .01f)
        {
            audioIsPlaying = true;
            expSlider.value += .01f;
            yield return null;
        }

        // The flag is cleared and checked after one frame. An overlapping coroutine still in its
        // loop sets it true again, so the coin sound keeps playing until the last coroutine ends.
        audioIsPlaying = false;
        yield return null;

        if (!audioIsPlaying)
        {
            coinAudio.Stop();
        }

        // Slider clamps at maxValue, so a bar that filled during the animation triggers LevelUp
        // here.
        if (expSlider.value == expSlider.maxValue)
        {
            LevelUp();
        }

        // A change of 2 runs a second one-point step after the first finishes, and only that final
        // step saves. Any other value grants exactly one point.
        if (change == 2)
        {
            yield return IncreaseExperienceCoroutine(1);
        }
        else
        {
            GameManager.gameManager.Save();
        }
    }

    private void LevelUp()
    {
        // Raised for other scripts to read; nothing here clears it.
        didLevelUp = true;

        GameManager.gameManager.level++;
        // SetSlider then raises the bar maximum to the new level × 2 and shows an empty bar.
        GameManager.gameManager.experience = 0;
        levelText.text = GameManager.gameManager.level.ToString();

        SetSlider();
    }

    public void ChangeCredits(int change)
    {
        // Amounts under 50 move one credit per frame, and larger ones move ten per frame, e.g. 200
        // credits take about 20 frames instead of 200.
        if (Mathf.Abs(change) < 50)
        {
            StartCoroutine(ChangeCreditsSmall(change));
        } else {
            StartCoroutine(ChangeCreditsCoroutine(change));
        }
    }

    public IEnumerator ChangeCreditsCoroutine(int change)
    {
        coinAudio.Play();

        // Gives +1 or -1, so the same loop serves both gains and losses.
        int sign = change / Mathf.Abs(change);

        // For an amount like 125, the 5 over a multiple of ten move first, then the loop runs 12
        // steps of 10 (i = 0 to 110). For -125 the same happens with negative steps.
        if (change % 10 != 0) 
        {
            GameManager.gameManager.credits += (change % 10);
            change -= (change % 10);
        }

        for (int i = 0; i < Mathf.Abs(change); i += 10)
        {
            audioIsPlaying = true;
            GameManager.gameManager.credits += (10 * sign);

            creditsText.text = GameManager.gameManager.credits.ToString();
            yield return null;
        }

        audioIsPlaying = false;
        yield return null;

        if (!audioIsPlaying)
        {
            coinAudio.Stop();
        }
        
        GameManager.gameManager.Save();
    }

    /// <summary>
    /// Moves one credit per frame without the coin sound, then saves.
    /// </summary>
    public IEnumerator ChangeCreditsSmall (int change)
    {
        int sign = (int)Mathf.Sign(change);
        for (int i = 0; i < Mathf.Abs(change); i++)
        {
            GameManager.gameManager.credits += (1 * sign);

            creditsText.text = GameManager.gameManager.credits.ToString();
            yield return null;
        }

        GameManager.gameManager.Save();
    }
}
