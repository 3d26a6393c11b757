/*
 * Lays out a vertical column of link buttons from VB_Controller.mediaButtons by reusing or cloning
 * a template button, and rebuilds it whenever OnMediaBtnChange fires while the object is enabled.
 * On mobile the whole object is switched off. Each shown button is named with the index of its
 * link, which is how a click finds the URL to open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELSANIA
{
    public class VB_MediaButtons : MonoBehaviour
    {
        [SerializeField]
        private Transform button = default(Transform);

        void Awake()
        {
            if (VB_Controller.isMobile())
            {
                gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(false);
            }
        }

        void OnEnable()
        {
            if (!VB_Controller.isMobile())
            {
                // Subscribing here and unsubscribing in OnDisable keeps the static event from
                // calling a disabled object; the immediate call picks up sprites that arrived
                // before the object was enabled.
                VB_Controller.OnMediaBtnChange += UpdateButtons;
                UpdateButtons();
            }
        }

        void OnDisable()
        {
            if (!VB_Controller.isMobile())
                VB_Controller.OnMediaBtnChange -= UpdateButtons;
        }

        private void UpdateButtons()
        {
            if (VB_Controller.mediaButtons == null || VB_Controller.mediaButtons.sprites == null)
                return;

            Transform newButton;
            // j counts only links with a loaded sprite, so links still waiting leave no gap: if
            // only indices 0 and 2 are loaded, index 2 goes to slot 1, 50 units below the
            // template.
            int j = 0;

            for (int i = 0; i < VB_Controller.mediaButtons.links.Length; i ++)
            {
                if (VB_Controller.mediaButtons.sprites[i])
                {
                    newButton = null;

                    if (j < button.parent.childCount)
                    {
                        Transform child = button.parent.GetChild(j);

                        // A child already named after this link is left as it is; a child at this
                        // slot with another name is reused for this link.
                        if (child.name != string.Empty + i)
                            newButton = child;
                    }
                    else
                    {
                        newButton = Instantiate(button, button.localPosition, Quaternion.identity) as Transform;
                        newButton.SetParent(button.parent);
                    }

                    if (newButton)
                    {
                        Vector3 localPosition = button.localPosition;
                        localPosition.y -= 50 * j;
                        newButton.GetComponent<Image>().overrideSprite = VB_Controller.mediaButtons.sprites[i];
                        newButton.localPosition = localPosition;
                        newButton.localScale = Vector3.one;
                        newButton.name = string.Empty + i;
                        newButton.gameObject.SetActive(true);
                    }

                    j ++;
                }
            }
        }

        public void OnClickButton(GameObject button)
        {
            int id;

            if (int.TryParse(button.name, out id))
            {
                // Button names are the link indices set in UpdateButtons; a name that is not an
                // integer is ignored.
                VB_Controller.instance.OpenLink(VB_Controller.mediaButtons.links[id]);
            }
        }
    }
}
