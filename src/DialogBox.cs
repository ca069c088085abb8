/*
 * While the dialog is active, it disables the listed box colliders so they stop receiving gaze
 * raycasts, and it re-enables them when the dialog closes.
 */
using UnityEngine;

public class DialogBox : MonoBehaviour
{
    [SerializeField]
    private BoxCollider[] deactiveItems;


    private void OnEnable()
    {
        for (int i = 0; i < deactiveItems.Length; i++)
        {
            deactiveItems[i].enabled = false;
        }
    }


    private void OnDisable ()
    {
        for (int i = 0; i < deactiveItems.Length; i++)
        {
            deactiveItems[i].enabled = true;
        }
    }
}
