/*
 * Base for cooldown buttons: subclasses set Charge from 0 to 1 each frame, and the setter updates
 * the image's fill, transparency and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class RechargeableButton : MonoBehaviour 
{
    public Sprite ReadyIcon;
    public Image ReadyImage;

    protected Image image;
    protected Player player;
    protected float lastFill;

    private Sprite orgSprite;

	protected virtual void Start () 
    {
        image = GetComponent<Image>();
        player = Dependencies.Get<Player>();

        lastFill = 0;

        orgSprite = image.sprite;        
	}

    protected float Charge
    {
        set
        {
            float val = Mathf.Clamp01(value);
            
            if(val > lastFill + 0.05f && val < lastFill - 0.05f)
            {
                return;
            }

            lastFill = val;
            
            var c = image.color;
            // Alpha rises from 0.2 when empty toward 0.7 just below full, giving 0.45 at half
            // charge; full charge is opaque and swaps in ReadyIcon.
            c.a = 0.2f + (val * 0.5f);

            if(val >= 1) c.a = 1;

            image.fillAmount = val;

            image.color = c;
            
            ReadyImage.enabled = (val >= 1);

            if(val >= 1) image.sprite = ReadyIcon;
            else image.sprite = orgSprite;
        }
    }
}
