/*
 * Shows up to three star objects for the round wins of thisPlayer, looked up in MatchController by
 * the player's index.
 */
using UnityEngine;

public class ActivateStars : GridPlayerComponent
{
    [SerializeField]
    private GameObject star1;
    [SerializeField]
    private GameObject star2;
    [SerializeField]
    private GameObject star3;

    /// <summary>
    /// Only turns stars on, never off, so stars already shown stay lit. Any count above three shows
    /// all three.
    /// </summary>
    public void SetStars ()
    {
        int wins = MatchController.matchController.roundWins[thisPlayer.index];

        if (wins >= 1)
        {
            star1.SetActive(true);
        }
        if (wins >= 2)
        {
            star2.SetActive(true);
        }
        if (wins >= 3) {
            star3.SetActive(true);
        }
    }
}
