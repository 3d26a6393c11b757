/*
 * Drives a slide-out image ad panel on mobile, filled from the shared
 * VB_Controller.adsImageBigMobile data. While enabled, it listens to OnAdsBigMobileChange and
 * shows the sprite at the current index. The open and close buttons swap which button is visible
 * and slide the panel with a coroutine. Closing with no delay also moves the index on to the next
 * non-null sprite. Clicking a child button opens the link whose index is that button's name.
 */
namespace TELSANIA
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class VB_BigAd : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private Image image;
        [SerializeField]
        private GameObject buttonOpen;
        [SerializeField]
        private GameObject buttonClose;

        private Coroutine animationOpenClose;
        private RectTransform panelRectTransform;
        private float panelWidth;
        private bool isOpen;

        private void Awake()
        {
            // On mobile only the panel starts hidden, until a sprite is shown; on other platforms
            // the whole object is deactivated.
            if (VB_Controller.isMobile())
            {
                panel.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            panelRectTransform = panel.GetComponent<RectTransform>();
            // The negative panel width is the closed offset, which moves the panel left by its own
            // width.
            panelWidth = -panelRectTransform.rect.width;
            panelRectTransform.offsetMin = new Vector2(panelWidth, panelRectTransform.offsetMin.y);
            panelRectTransform.offsetMax = new Vector2(panelWidth, panelRectTransform.offsetMax.y);
        }

        private void OnEnable()
        {
            if (VB_Controller.isMobile())
            {
                // This subscription pairs with the unsubscribe in OnDisable, and the call right
                // after it shows any sprite that is already available.
                VB_Controller.OnAdsBigMobileChange += UpdateAdsMobile;
                UpdateAdsMobile();
            }
        }

        private void OnDisable()
        {
            if (VB_Controller.isMobile())
            {
                VB_Controller.OnAdsBigMobileChange -= UpdateAdsMobile;
            }
        }

        private void UpdateAdsMobile()
        {
            if (!panel)
                return;

            if (VB_Controller.adsImageBigMobile != null && VB_Controller.adsImageBigMobile.sprites != null && VB_Controller.adsImageBigMobile.sprites.Length > 0)
            {
                // With a positive delay, the shown image is kept while the panel is visible but
                // closed. Changes apply only when the panel is open or still inactive.
                if (VB_Controller.adsImageBigMobile.delay > 0 && !isOpen && panel.activeSelf)
                {
                    return;
                }
                // image.name records the index of the sprite being shown, so the same index is not
                // applied twice. A null sprite at that index leaves the panel unchanged.
                if (VB_Controller.adsImageBigMobile.sprites[VB_Controller.adsImageBigMobile.current] && image.name != "" + VB_Controller.adsImageBigMobile.current)
                {
                    image.overrideSprite = VB_Controller.adsImageBigMobile.sprites[VB_Controller.adsImageBigMobile.current];
                    image.name = "" + VB_Controller.adsImageBigMobile.current;
                    panel.SetActive(true);
                }
            }
        }

        public void OnClickOpenCloseButton(bool open)
        {
            // Stops any slide in progress so that two coroutines never write the offsets at the
            // same time.
            if (animationOpenClose != null)
            {
                StopCoroutine(animationOpenClose);
            }

            if (open)
            {
                buttonOpen.SetActive(false);
                buttonClose.SetActive(true);
                isOpen = true;
                UpdateAdsMobile();
            }
            else
            {
                buttonOpen.SetActive(true);
                buttonClose.SetActive(false);
                isOpen = false;
                if (VB_Controller.adsImageBigMobile.delay <= 0)
                {
                    // Moves to the next non-null sprite, wrapping around, for at most one full
                    // pass. With 3 sprites, current at 2 and slot 0 empty, it steps to 0 and then
                    // stops at 1.
                    int limit = 0;
                    do
                    {
                        VB_Controller.adsImageBigMobile.current++;
                        if (VB_Controller.adsImageBigMobile.current >= VB_Controller.adsImageBigMobile.sprites.Length)
                        {
                            VB_Controller.adsImageBigMobile.current = 0;
                        }
                        limit++;
                    }
                    while (!VB_Controller.adsImageBigMobile.sprites[VB_Controller.adsImageBigMobile.current] && limit < VB_Controller.adsImageBigMobile.sprites.Length);
                }
            }
            animationOpenClose = StartCoroutine(OpenCloseAnimation(open));
        }

        private IEnumerator OpenCloseAnimation(bool open)
        {
            float pos = 0;
            float val = panelWidth;
            if (!open)
            {
                pos = panelWidth;
                val = 0;
            }

            float animTime = 1.5f;
            float elapsedTime = 0;
            while (elapsedTime < animTime)
            {
                // Each frame lerps from the current value rather than from the start, with t
                // growing to 1 over 1.5 s, which gives an ease-out; the exact final position is
                // set after the loop.
                val = Mathf.Lerp(val, pos, (elapsedTime / animTime));
                panelRectTransform.offsetMin = new Vector2(val, panelRectTransform.offsetMin.y);
                panelRectTransform.offsetMax = new Vector2(val, panelRectTransform.offsetMax.y);
                elapsedTime += Time.deltaTime;

                yield return null;
            }
            panelRectTransform.offsetMin = new Vector2(pos, panelRectTransform.offsetMin.y);
            panelRectTransform.offsetMax = new Vector2(pos, panelRectTransform.offsetMax.y);
        }

        public void OnClickButton(GameObject button)
        {
            int i;
            // Only buttons whose name parses as an integer are handled, and that integer indexes
            // adsImageBigMobile.links.
            if (int.TryParse(button.name, out i))
            {
                VB_Controller.instance.OpenLink(VB_Controller.adsImageBigMobile.links[i]);
            }
        }
    }
}
