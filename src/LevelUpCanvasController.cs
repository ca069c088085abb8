/*
 * Shows a level-up notice with the new level from GameManager and a bonus line. After a two-second
 * pause each is revealed with a boom, one second apart.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelUpCanvasController : MonoBehaviour
{
	// Private serialized fields.
	[SerializeField]
	private Text 		levelText;
	[SerializeField]
	private Text 		bonusText;
	[SerializeField]
	private AudioSource	boom;

	// Initialize messages and start coroutine.
	void Start ()
	{
		levelText.text = "<color=red>Level</color> " + GameManager.gameManager.level.ToString();
		// Even levels show a movement speed line and odd ones a credit line, in step with the
		// results board adding 10 credits every two levels.
		if (GameManager.gameManager.level % 2 == 0)
			bonusText.text = "<color=red>+1%</color> Movement Speed";
		else
			bonusText.text = "<color=red>+10 CR</color> Match Bonus";
		StartCoroutine(Animation());
	}

	// Animation.
	IEnumerator Animation()
	{
		yield return new WaitForSeconds(2f);

		levelText.gameObject.SetActive(true);
		boom.Play();
		yield return new WaitForSeconds(1f);

		bonusText.gameObject.SetActive(true);
		boom.Play();
		yield return new WaitForSeconds(1f);
	}
}
