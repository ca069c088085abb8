/*
 * Shows a smoothed frame rate in the Text component on the same object, rewritten every frame, and
 * lets the F key hide or show that text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This script is for measuring the fps. It will not need modification.

    public class VRFPSCounter : MonoBehaviour
    {
        
        /// <summary>
        /// Each frame moves the average 10% of the way toward the newest frame time, e.g. an
        /// average of 0.020 s and a 0.030 s frame give 0.021 s.
        /// </summary>
        private const float k_SmoothingCoef = 0.1f;         
        
        /// <summary>
        /// Starts at zero, so early readings run high until the average catches up with real frame
        /// times over a few dozen frames.
        /// </summary>
        private float m_DeltaTime;                          
        
        private Text m_Text;                                 

        // Use this for initialization
        private void Start()
        {
            // cache the text
            m_Text = GetComponent<Text>();
        }
        
        // Update is called once per frame
        private void Update()
        {
            // track the smoothed time
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;
            
            // work out the fps
            float fps = (1f / m_DeltaTime);
            
            // set the text of the text component
            m_Text.text = Mathf.FloorToInt(fps) + " fps";
            
            // Allow the fps to be shown or hidden
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Hiding only disables the Text; the average and the string keep updating every
                // frame.
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
