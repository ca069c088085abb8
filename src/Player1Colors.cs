/*
 * Binds the inherited colour setup to GameManager's player1 on Start.
 */
using UnityEngine;

public class Player1Colors : PlayerColors
{
    private void Start()
    {
        thisPlayer = GameManager.gameManager.player1;
        SetColors();
    }
}
