/*
 * Holds a MatchController.GridPlayer on a game object through the public thisPlayer field.
 */
using UnityEngine;

public class GridPlayerComponent : MonoBehaviour {
    public MatchController.GridPlayer thisPlayer;
}
