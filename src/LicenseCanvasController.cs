/*
 * Scrolls credit subtitle groups upward every frame and fades each line or bar in and out as it
 * crosses two height bands. Enabling hides every transform under the subtitles, records their
 * world positions and starts the scroll coroutine. Disabling restores those positions and shows
 * everything again, so the next enable starts from the same layout. Fades run as separate
 * coroutines that change only alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class LicenseCanvasController : MonoBehaviour {
    [SerializeField] float speed = 0.1f;
    [SerializeField] Transform[] subtitles;

    /// <summary>
    /// Per subtitle, its transform and all descendants; GetComponentsInChildren includes the
    /// subtitle's own transform.
    /// </summary>
    TransformArray[] subtitlesChildren;
    /// <summary>
    /// Flat list filled in the same i, j order that OnDisable walks, so both loops must keep that
    /// order for positions to return to the right objects.
    /// </summary>
    Vector3[] originalPositions;
    Transform currentChild;
    Color startColor;
    Color changeColor;

    void OnEnable() {
        startColor = new Color(1f, 1f, 1f, 0f);
        // Adding this to startColor changes only alpha, so a fade in takes 20 frames to go from 0
        // to 1.
        changeColor = new Color(0f, 0f, 0f, 0.05f);

        int childrenCount = 0;
        subtitlesChildren = new TransformArray[subtitles.Length];
        for (int i=0; i<subtitles.Length; i++) {
            subtitlesChildren[i] = new TransformArray();
            subtitlesChildren[i].transformArray = subtitles[i].GetComponentsInChildren<Transform>();
            childrenCount += subtitlesChildren[i].transformArray.Length;
        }

        originalPositions = new Vector3[childrenCount];
        int s=0; 
        for (int i=0; i<subtitles.Length; i++) {
            for (int j=0; j<subtitlesChildren[i].transformArray.Length; j++) {
                originalPositions[s] = subtitlesChildren[i].transformArray[j].position;
                subtitlesChildren[i].transformArray[j].gameObject.SetActive(false);
                s++;
            }
        }
        StartCoroutine(Scroll());
    }
    
    void OnDisable() {
        int s=0;
        for (int i=0; i<subtitles.Length; i++) {
            for (int j=0; j<subtitlesChildren[i].transformArray.Length; j++) {
                subtitlesChildren[i].transformArray[j].position = originalPositions[s];
                subtitlesChildren[i].transformArray[j].gameObject.SetActive(true);
                s++;
            }
        }
    }
    
    IEnumerator Scroll() {
        while(true) {
            for (int i=0; i<subtitles.Length; i++) {
                // Translate uses the subtitle's local axes, so each frame moves it speed units
                // along its own up direction.
                subtitles[i].Translate(Vector3.up * speed);
            
                for (int j=0; j<subtitlesChildren[i].transformArray.Length; j++) {
                    currentChild = subtitlesChildren[i].transformArray[j];
                    // World-height bands 0.1 high; a child starts a new fade on every frame it is
                    // inside one, so the scroll step decides how many fades start for it, and a
                    // step over 0.1 can skip a band.
                    if (currentChild.position.y > 1.2f && currentChild.position.y < 1.3f) { // fading in
                        if (currentChild.name == "Bar") {
                            StartCoroutine(FadeInImage(currentChild.GetComponent<Image>()));
                        } else {
                            StartCoroutine(FadeInText(currentChild.GetComponent<Text>()));
                        }
                    } else if (currentChild.position.y > 4.2f && currentChild.position.y < 4.3f) { // fading out
                        if (currentChild.name == "SpecialThanksSubtitle") {
                            // Ends the scroll for all subtitles, so the credits stop moving once
                            // this subtitle reaches the upper band; fades already started keep
                            // running.
                            yield break; // special case
                        } else if (currentChild.name == "Bar") {
                             StartCoroutine(FadeOutImage(currentChild.GetComponent<Image>()));
                        } else {
                            StartCoroutine(FadeOutText(currentChild.GetComponent<Text>()));
                        }
                    }
                }
            }
        yield return null;
        }
    }

    IEnumerator FadeInImage(Image image) {
        image.color = startColor;
        image.gameObject.SetActive(true);
        while (image.color.a < 1f) {
            image.color += changeColor;
            yield return null;
        }
    }
    
    IEnumerator FadeInText(Text text) {
        text.color = startColor;
        text.gameObject.SetActive(true);
        while (text.color.a < 1f) {
            text.color += changeColor;
            yield return null;
        }
    }
    
    IEnumerator FadeOutImage(Image image) {
        // Alpha keeps dropping past zero until it reaches -1, about 40 frames from full opacity;
        // the Color struct does not clamp it.
        while (image.color.a > -1f) {
            image.color -= changeColor;
            yield return null;
        }
    }
    
    IEnumerator FadeOutText(Text text) {
        while (text.color.a > -1f) {
            text.color -= changeColor;
            yield return null;
        }
    }
}
