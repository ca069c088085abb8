/*
 * Holds a static instance that shows score pop-ups. UpdateScore replaces the text and restarts an
 * animation: it shows the score canvas, plays a sound, slides the text up from y = -500 while
 * fading it in, then hides the canvas a second later. Start fills the powerup count labels from
 * GameManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public static PlayerController playerController;
	[SerializeField]
	private Text[] powerupsValues;
	[SerializeField]
	private GameObject scoreCanvasController;
	[SerializeField]
	private Text text;
    [SerializeField]
    private AudioSource scoreAudio;

    void Awake()
    {
        playerController = this;
    }

	void Start ()
	{
		for (int index = 0; index < powerupsValues.Length; index++)
		{
			powerupsValues[index].text = "x " + GameManager.gameManager.powerups[index];
		}
	}

	public void UpdateScore (string scoreText)
	{
		// Cancels any running animation, so a new score restarts from the bottom instead of
		// overlapping the old one.
		StopAllCoroutines();
		text.text = scoreText;
		StartCoroutine(TextAnimation());
	}

	IEnumerator TextAnimation()
	{
		scoreCanvasController.SetActive(true);
        scoreAudio.Play();
		text.rectTransform.anchoredPosition = new Vector2 (0f, -500f);
		text.color = new Color (1f, 1f, 1f, 0f);

		while (text && text.rectTransform.anchoredPosition.y < 0f)
		{
			text.rectTransform.anchoredPosition += new Vector2 (0f, 5f);
			text.color += new Color (0f, 0f, 0f, 0.0166f);
			yield return null;
		}

		yield return new WaitForSeconds (1f);

		if (scoreCanvasController.gameObject)
		{
			scoreCanvasController.SetActive(false);
		}
	}
}
