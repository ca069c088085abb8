/*
 * Cycles a ground material through a rainbow by fading three colour channels up and down in small
 * steps. Start draws one random number, which fixes how the channels map to red, green and blue,
 * and then launches two coroutines. Rainbow changes col1 to col3, while SetColor writes the
 * current mix to the material's _Color every interval. Because the material is a shared asset
 * reference, every renderer using it changes colour.
 */
using System.Collections;
using UnityEngine;

public class ChangeWallColors : MonoBehaviour
{
    [SerializeField]
    private Material tronGround;
    [SerializeField]
    private float timeInterval = .03f;
    private float rand;
    /// <summary>
    /// Rainbow rereads this value on every step, so changing it at run time moves the peak of each
    /// channel.
    /// </summary>
    [Range(0, 2)]
    public float brightness = 1;
    private float col1, col2, col3;
    private Color col;

    private void Start()
    {
        rand = Random.value;
        col1 = brightness;
        col2 = 0;
        col3 = 0;
        StartCoroutine("Rainbow");
        StartCoroutine("SetColor");
    }

    private IEnumerator SetColor()
    {
        while (true)
        {
            col = PickColor(rand);
            tronGround.SetColor("_Color", col);
            yield return new WaitForSeconds(timeInterval);
        }
    }

    /// <summary>
    /// Each phase raises one channel to brightness and then lowers another by 0.01 per interval:
    /// col3 rises while col1 falls, then col2 while col3 falls, then col1 while col2 falls. At
    /// brightness 1 and 0.03 s this takes about 3 s up and 3 s down per phase.
    /// </summary>
    private IEnumerator Rainbow()
    {
        while (col1 > 0)
        {
            while (col3 < brightness)
            {
                col3 += .01f;
                yield return new WaitForSeconds(timeInterval);
            }
            col1 -= .01f;
            yield return new WaitForSeconds(timeInterval);
        }
        while (col3 > 0)
        {
            while (col2 < brightness)
            {
                col2 += .01f;
                yield return new WaitForSeconds(timeInterval);
            }
            col3 -= .01f;
            yield return new WaitForSeconds(timeInterval);
        }
        while (col2 > 0)
        {
            while (col1 < brightness)
            {
                col1 += .01f;
                yield return new WaitForSeconds(timeInterval);
            }
            col2 -= .01f;
            yield return new WaitForSeconds(timeInterval);
        }
        // Starts the next cycle as a nested coroutine and waits on it, so the cycle repeats
        // without an outer loop.
        yield return StartCoroutine("Rainbow");
    }

    /// <summary>
    /// Picks one of three channel rotations. With the starting state (brightness, 0, 0), a value
    /// below 0.33 starts red, 0.5 starts green, and 0.66 or above starts blue.
    /// </summary>
    private Color PickColor(float rand)
    {
        if (rand < .33)
        {
            return new Color(col1, col2, col3);
        }
        else if (rand >= .33 && rand < .66)
        {
            return new Color(col3, col1, col2);
        }
        else
        {
            return new Color(col2, col3, col1);
        }
    }
}
