/*
 * Shows the logo for the publishing site, the first image when VB_Controller.isGarvaZo is true and
 * the second otherwise, hides the whole object when isMobile is true, and on click opens the
 * controller's logo link.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELSANIA
{
    public class VB_LogoButton : MonoBehaviour
    {
        public Image logoVitality;
        public Image logoBrightest;

        void Start()
        {
            if (VB_Controller.isMobile())
            {
                gameObject.SetActive(false);
            }
            else
            {
                if (VB_Controller.isGarvaZo())
                {
                    logoVitality.enabled = true;
                    logoBrightest.enabled = false;
                }
                else
                {
                    logoVitality.enabled = false;
                    logoBrightest.enabled = true;
                }
            }
        }

        public void OnClickButton()
        {
            VB_Controller.instance.OpenLogoGameLink();
        }
    }
}
