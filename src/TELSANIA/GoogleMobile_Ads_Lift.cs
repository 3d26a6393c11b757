/*
 * Raises the bottom edge of this UI RectTransform by the banner ad height while the banner is
 * shown, and puts it back when the banner hides. Awake reads the height and visibility from
 * VB_Controller.instance.googleAds, and LateUpdate checks visibility each frame but calls
 * UpdateView only when it changes.
 */
namespace TELSANIA
{
    using UnityEngine;

    public class GoogleMobile_Ads_Lift : MonoBehaviour
    {
        private RectTransform rectTransform;
        private Vector2 rectTransformDefault;
        private int bannerViewSize;
        private bool bannerViewVisible;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            // The bottom-left offset saved at Awake, which is put back whenever the banner hides.
            rectTransformDefault = rectTransform.offsetMin;
            bannerViewSize = VB_Controller.instance.googleAds.GetSmartBannerHeight();
            bannerViewVisible = VB_Controller.instance.googleAds.isBannerViewVisible;
            UpdateView();
        }

        private void LateUpdate()
        {
            if (bannerViewVisible != VB_Controller.instance.googleAds.isBannerViewVisible)
            {
                bannerViewVisible = VB_Controller.instance.googleAds.isBannerViewVisible;
                UpdateView();
            }
        }

        private void UpdateView()
        {
            if (bannerViewVisible)
            {
                rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, rectTransform.offsetMin.y + bannerViewSize);
            }
            else
            {
                rectTransform.offsetMin = rectTransformDefault;
            }
        }
    }
}
