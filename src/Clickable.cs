/*
 * Makes the attached Image ignore clicks on pixels whose alpha is below alphaThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Clickable : MonoBehaviour
{
    public float alphaThreshold = 0.1f; // Define your threshold value

    void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = alphaThreshold;
    }
}
