/*
 * Scrolls a credits element up the screen at CreditsWindow.CreditsDriftUpPerSec using unscaled
 * time, so it keeps moving even when the time scale is zero. It destroys its object once it is
 * fully past the top, or at once if it has no RectTransform.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    public class DriftUpCanvasThenDestroy : MonoBehaviour
    {
        protected RectTransform driftingRect;

        private const float CanvasHeight = 1080f;
        private const float SafetyHeightBuffer = 10f;

        private void Awake()
        {
            driftingRect = gameObject.GetComponent<RectTransform>();
        }

        void Update()
        {
            if (driftingRect == null)
            {
                Destroy(gameObject);
                return;
            }

            Vector3 pos = driftingRect.localPosition;
            pos.y += CreditsWindow.CreditsDriftUpPerSec * Time.unscaledDeltaTime;
            driftingRect.localPosition = pos;
            // Uses a canvas height of 1080; for example, a rect 200 high is destroyed once its
            // anchored y passes 1290.
            if (driftingRect.anchoredPosition.y > (CanvasHeight + driftingRect.rect.height + SafetyHeightBuffer))
            {
                Destroy(gameObject);
                return;
            }
        }

        public bool IsAboveBottomEdge()
        {
            // Returns true once the rect has risen further than its own height.
            if (driftingRect.anchoredPosition.y > driftingRect.rect.height)
            {
                return true;
            }

            return false;
        }
    }
}
