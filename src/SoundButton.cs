/*
 * Swaps this object's Image between sound-on and sound-off sprites, matching GameController's
 * sound state on each enable; ChangeButton can also be called directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    [SerializeField] private Sprite soundOnSprite;
    [SerializeField] private Sprite soundOffSprite;
    private Image imageSound;

    private void Awake()
    {
        imageSound = GetComponent<Image>();
    }

    private void OnEnable()
    {
        ChangeButton(GameController.instance.isSoundOn());
    }

    public void ChangeButton(bool soundOn)
    {
        // Fetches the Image lazily in case this runs before Awake.
        if(!imageSound)
            imageSound = GetComponent<Image>();

        if (soundOn)
        {
            imageSound.sprite = soundOnSprite;
        }
        else
        {
            imageSound.sprite = soundOffSprite;
        }
    }
}
