/*
 * Deactivates its GameObject in Awake when VB_Controller.isMobile() returns false.
 */
namespace TELSANIA
{
    using UnityEngine;

    public class HideOnWeb : MonoBehaviour
    {
        private void Awake()
        {
            if (!VB_Controller.isMobile())
                gameObject.SetActive(false);
        }
    }
}
