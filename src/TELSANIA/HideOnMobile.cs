/*
 * Deactivates its GameObject in Awake when VB_Controller.isMobile() returns true.
 */
namespace TELSANIA
{
    using UnityEngine;

    public class HideOnMobile : MonoBehaviour
    {
        private void Awake()
        {
            if (VB_Controller.isMobile())
                gameObject.SetActive(false);
        }
    }
}
