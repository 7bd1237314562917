/*
 * After each frame's layout, shows or hides a scroll-down hint according to how far the attached
 * ScrollRect's vertical scrollbar is from its bottom end. A scroll view that is not vertical hides
 * the hint.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollDownHelper : MonoBehaviour
{
    [SerializeField]
    private ScrollRect sr;
    [SerializeField]
    private GameObject scrollDownImage;

    private const float diffThreshold = 0.1f;
    private bool showScrollDownImage;

    private void Awake()
    {
        sr = GetComponent<ScrollRect>();
    }

    private void LateUpdate()
    {
        if (sr == null)
        {
            return;
        }

        if (!sr.vertical)
        {
            scrollDownImage.SetActive(false);
            return;
        }

        switch (sr.verticalScrollbar.direction)
        {
            case Scrollbar.Direction.BottomToTop:
                // For BottomToTop, value 1 is the top and 0 the bottom. The hint shows until the
                // value is 0.1 or less.
                showScrollDownImage = sr.verticalScrollbar.value > diffThreshold;
                break;
            case Scrollbar.Direction.TopToBottom:
                // For TopToBottom, value 1 is the bottom, so the hint shows until the value
                // reaches 0.9, which mirrors the 0.1 threshold.
                showScrollDownImage = sr.verticalScrollbar.value < 0.9f;
                break;
            // Horizontal directions use the BottomToTop rule.
            default:
                showScrollDownImage = sr.verticalScrollbar.value > diffThreshold;
                break;
        }
        scrollDownImage.SetActive(showScrollDownImage);
    }
}
