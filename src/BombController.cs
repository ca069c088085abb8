/*
 * Power-up bomb that scales itself from upgrade data, pulses its colour between deeper and lighter
 * orange, and deactivates itself after an upgrade-defined time. Every enable restarts both the
 * timer and the pulse.
 */
using System.Collections;
using UnityEngine;

public class BombController : MonoBehaviour
{
    private Material mat;
    private float g;


    private void Start()
    {
        mat = GetComponent<MeshRenderer>().material;

        // Each axis gets 2 plus intArray[1], e.g. 3 gives a scale of 5. This is set only once, in
        // Start.
        float size = 2.0f + GameManager.gameManager.powerupUpgrades[3].intArray[1];
        transform.localScale = new Vector3(size, size, size);
    }

    private void OnEnable()
    {
        // intArray[0] is the number of seconds until TurnOff. Deactivation also stops the colour
        // coroutine.
        Invoke("TurnOff", GameManager.gameManager.powerupUpgrades[3].intArray[0]);
        StartCoroutine(ChangeColors());
    }

    private IEnumerator ChangeColors()
    {
        g = .3f;
        // g moves 0.03 per frame between 0.3 and about 0.7, taking roughly 14 frames each way.
        while (g < .7f)
        {
            // OnEnable runs before Start on first activation, so mat can still be unset for the
            // first frame.
            if (mat)
            {
                mat.SetColor("_Color", new Color(1, g, 0));
                g += .03f;
            }
            yield return null;
        }

        while (g > .3f)
        {
            if (mat)
            {
                mat.SetColor("_Color", new Color(1, g, 0));
                g -= .03f;
            }
            yield return null;
        }

        // Starts a fresh coroutine for the next pulse instead of looping.
        StartCoroutine(ChangeColors());
    }

    private void TurnOff()
    {
        Debug.Log("Bomb disabled");
        gameObject.SetActive(false);
    }
}
