/*
 * Runs the colour shop, a grid of cycle bodies indexed by body colour and emission colour, each
 * with a price label. Selection buttons call CheckIsPurchased with a grid position, which either
 * applies an owned colour at once or opens a purchase dialog. That dialog's confirm button calls
 * PurchaseColor, which reads the price back from the label text, deducts credits, hides the label,
 * records ownership in GameManager.colorsPurchased and applies the colour. The chosen pair is held
 * in two fields between those calls, and the current colour's model spins every frame.
 */
using UnityEngine;
using System.Collections;

public class StoreCanvasController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so selection and confirm buttons can reach this instance.
	/// </summary>
	public static StoreCanvasController storeCanvasController;

	// Private Serialized Fields.
	[SerializeField]
	private GameObject bikeColorsGameObject;
	[SerializeField]
	private TextureAtlas player1FrontCycle;
	[SerializeField]
	private ParticleSystem particleAnimation;
	[SerializeField]
	private DialogBox purchaseDialog;
	[SerializeField]
	private AudioSource colorChangeAudio;
	[SerializeField]
	private AudioSource errorAudio;
	[SerializeField]
	private AudioSource notEnoughCredits;
	/// <summary>
	/// Outer index is body colour, inner index emission colour. bikesCost and
	/// GameManager.colorsPurchased must have the same shape, since OnEnable and the purchase path
	/// index all three with one pair.
	/// </summary>
	[SerializeField]
	private TransformArray[] bikesCycleBody;
	[SerializeField]
	private TextArray[] bikesCost;

	// Selected colors.
	private int selectedBodyColor;
	/// <summary>
	/// Kept from the last CheckIsPurchased call so the dialog's confirm, which passes no arguments,
	/// buys the pair last chosen.
	/// </summary>
	private int selectedEmissionColor;

	// Rotating color. Ie. selected color!
	private Transform rotatingColor;
	[SerializeField]
	private float rotateSpeed = 0.5f;

	// Init storeCanvasController variable.
	void Awake()
	{
		storeCanvasController = this;
	}

	// When storeCanvas is first enabled.
	void OnEnable()
	{
		// Disable selection of abilities that the player already owns.
		for (int i = 0; i < bikesCycleBody.Length; i++)
			for (int j = 0; j < bikesCycleBody[i].transformArray.Length; j++)
				if (GameManager.gameManager.colorsPurchased[i].boolArray[j])
					bikesCost[i].textArray[j].transform.parent.gameObject.SetActive(false);

		// Initialize rotating color.
		rotatingColor =
			bikesCycleBody[(int)GameManager.gameManager.player1.bodyColor].transformArray
			[(int)GameManager.gameManager.player1.emissionColor];
	}

	// Rotate selected color.
	void Update()
	{
		// Adds rotateSpeed degrees about Y per frame, so the spin rate follows the frame rate: at
		// 0.5 and 90 frames a second that is 45 degrees a second.
		rotatingColor.localEulerAngles += new Vector3(0f, rotateSpeed, 0f);
	}

	// Grow all cycle bodies in store canvas.
	public IEnumerator GrowCycleBody()
	{
		// Reveals bodies two emission columns at a time across every body colour, growing each
		// parent by 0.125 a frame until its x scale reaches 1. A parent at 0.1 steps through 0.225
		// up to 0.975 and stops at 1.1 after 8 frames. The column count must be even, since j runs
		// to z + 1.
		for (int z = 0; z < bikesCycleBody[0].transformArray.Length; z += 2)
		{
			for (int i = 0; i < bikesCycleBody.Length; i++)
			{
				for (int j = z; j < z + 2; j++)
				{
					while (bikesCycleBody[i].transformArray[j].parent.localScale.x < 1)
					{
						bikesCycleBody[i].transformArray[j].parent.localScale +=
							new Vector3(0.125f, 0.125f, 0.125f);
						yield return null;
					}
				}
			}
		}
	}

	// Shrink all cycle bodies in store canvas.
	public IEnumerator UngrowCycleBody()
	{
		// Reverses GrowCycleBody, walking columns and rows from the end in pairs and shrinking
		// each parent by 0.125 a frame until its x scale is at most 0.1.
		for (int z = bikesCycleBody[0].transformArray.Length - 1; z >= 0; z -= 2)
		{
			for (int i = bikesCycleBody.Length - 1; i >= 0; i--)
			{
				for (int j = z; j > z - 2; j--)
				{
					while (bikesCycleBody[i].transformArray[j].parent.localScale.x > 0.1)
					{
						bikesCycleBody[i].transformArray[j].parent.localScale -=
							new Vector3(0.125f, 0.125f, 0.125f);
						yield return null;
					}
				}
			}
		}
	}

	// Check if the user has purchased the colors.
	public void CheckIsPurchased(int bodyColor, int emissionColor)
	{
		selectedBodyColor = bodyColor;
		selectedEmissionColor = emissionColor;
		if (GameManager.gameManager.colorsPurchased[selectedBodyColor].boolArray[selectedEmissionColor])
			StartCoroutine(ChangeColors());
		else
			purchaseDialog.gameObject.SetActive(true);
	}

	// Change player colors.
	IEnumerator ChangeColors()
	{
		// Change gamemanager bool.
		GameManager.gameManager.player1.bodyColor  = (GameColors.BodyColor)  selectedBodyColor;
		GameManager.gameManager.player1.emissionColor  = (GameColors.EmissionColor)  selectedEmissionColor;
		player1FrontCycle.SetMaterial(
			GameColors.MeshType.Cycle,
			GameManager.gameManager.player1.bodyColor,
			GameManager.gameManager.player1.emissionColor
		);

		// Update rotating color.
		rotatingColor.localEulerAngles = new Vector3(0f, 90f, 0f);
		// The previous model was set back to a 90 degree yaw; the spin now moves to the new pair's
		// model.
		rotatingColor = bikesCycleBody[selectedBodyColor].transformArray[selectedEmissionColor];
		// Saved only after player1 holds the new colours, so the stored choice matches what is
		// shown.
		GameManager.gameManager.Save();

		// Play and stop bike color change particle system animation.
		colorChangeAudio.Play();
		particleAnimation.Play();
		yield return new WaitForSeconds(0.5f);
		particleAnimation.Stop();
	}

	// Attempt to purchase selected color.
	public void PurchaseColor()
	{
		// Check if cost of upgrade is greater than credits
		int price = IntParseFast(bikesCost[selectedBodyColor].textArray[selectedEmissionColor].text);
		// Credits equal to the price are enough; only a strictly higher price is refused.
		if (price > GameManager.gameManager.credits)
		{
			errorAudio.Play();
			notEnoughCredits.PlayDelayed(0.1f);
		}
		else
		{
			// Deduct all costs.
			CreditsCanvasController.creditsCanvasController.ChangeCredits(-price);
			// Hiding the price label marks the pair as owned on screen, as OnEnable does for pairs
			// already bought.
			bikesCost[selectedBodyColor].textArray[selectedEmissionColor].transform.parent.gameObject.SetActive(false);
			GameManager.gameManager.colorsPurchased[selectedBodyColor].boolArray[selectedEmissionColor] = true;

			// Change player color.
			StartCoroutine(ChangeColors());
			purchaseDialog.gameObject.SetActive(false);
		}
	}

// Efficient Int Parse method.
	private int IntParseFast(string value)
	{
		// Builds the value digit by digit: each character's code minus that of '0' is
		// added to ten times the running total, so "150" goes 1, 15, 150. The text must hold only
		// decimal digits.
		int result = 0;
		for (int i = 0; i < value.Length; i++)
		{
			char letter = value[i];
			result = 10 * result + (letter - '0');
		}
		return result;
	}
}
