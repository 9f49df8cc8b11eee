/*
 * Shows the On or Off sprite on an icon depending on whether the PlayerData music or sound volume
 * is above zero, and refreshes on Start and on each re-enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundMusic : MonoBehaviour
{
    [SerializeField]
    private Image ico;
    [SerializeField]
    private Sprite On;
    [SerializeField]
    private Sprite Off;
    [SerializeField]
    private bool isMusic;

    public void Start()
    {
        Change();
    }

    public void OnEnable()
    {
        Change();
    }

    public void SetSprite(bool value)
    {
        ico.sprite = value ? On : Off;
    }

    public void Change()
    {
        // isMusic picks which pair of checks applies, and a negative volume matches neither, so
        // the sprite is left as it was.
        if (isMusic && PlayerData.musicVolume == 0)
        {
            SetSprite(false);
        }
        else if (isMusic && PlayerData.musicVolume > 0)
        {
            SetSprite(true);
        }

        if (!isMusic && PlayerData.soundVolume == 0)
        {
            SetSprite(false);
        }
        else if (!isMusic && PlayerData.soundVolume > 0)
        {
            SetSprite(true);
        }
    }
}
