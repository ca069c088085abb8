/*
 * Deactivates its game object two seconds after Start; Invoke finds CleanUp only by its name
 * string.
 */
using UnityEngine;

public class Deactivate : MonoBehaviour {
    void Start() {
        Invoke ("CleanUp", 2f);
    }

    void CleanUp() {
        gameObject.SetActive(false);
    }
}
