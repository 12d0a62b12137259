/*
 * Shows a need bubble (a background object plus a UISprite icon) over an entity. The icon is the
 * sprite name that the entity's current state returns from needIcon. switchIconsOn and
 * JustShowIcon both start a countdown in iconVisibleTimer and show both objects. Update runs that
 * countdown each frame and calls switchIconsOff when it reaches zero. Only switchIconsOn sets the
 * smooth flag, so only its bubble fades in and out, and it also rescales a newly set sprite and
 * can place both objects through BubbleCalibrations.
 */
using UnityEngine;

[RequireComponent(typeof(EntityBase))]
public class Bage : MonoBehaviour
{
    public UISprite needIcon;
    public GameObject needBack;
    /// <summary>
    /// Shared by every instance. Update subtracts twice the frame time, so a full timer of 10 lasts
    /// 5 seconds. div in the show methods shortens it: div 2 starts at 5 and lasts 2.5 seconds.
    /// </summary>
    static float maxVisibleTimer = 10f;
    /// <summary>
    /// Positive while the bubble is shown. switchIconsOff sets it to -1, so Update stops touching
    /// it.
    /// </summary>
    float iconVisibleTimer = 0f;
    EntityBase myState;
    bool smooth = false;
    
	void Awake()
    {
        myState = GetComponent<EntityBase>();
	}
	
	void Update()
    {
        if (iconVisibleTimer > 0 && myState != null)
        {
            float toAlpha = 0f;

            iconVisibleTimer -= Time.deltaTime * 2f;
            // Fade curve for a full timer: above 9 the alpha rises as 10 minus the timer (9.5
            // gives 0.5), from 1 to 9 it is 1, and below 1 it equals the timer. A timer started
            // below 9 by div skips the fade-in.
            if (iconVisibleTimer > maxVisibleTimer - 1f)
            {
                toAlpha = maxVisibleTimer - iconVisibleTimer;
            }
            else if (iconVisibleTimer < 1f && iconVisibleTimer > 0)
            {
                toAlpha = iconVisibleTimer;
            }
            else if (iconVisibleTimer <= 0)
            {
                switchIconsOff();
            }
            else
            {
                toAlpha = 1f;
            }

            // Only the smooth mode started by switchIconsOn fades; JustShowIcon keeps full
            // alpha. A zero target is skipped because switchIconsOff has already hidden both
            // objects.
            if (toAlpha > 0 && toAlpha != needIcon.alpha && smooth)
            {
                needIcon.alpha = toAlpha;
                // The background material alpha follows the icon as a byte, so 0.5 becomes 127.
                Color32 color = (Color32)needBack.transform.renderer.material.color;
                color.a = (byte)(toAlpha * 255);
                needBack.transform.renderer.material.color = color;
            }
        }
	}

    public void switchIconsOn(int div = 1, bool needCalibrate = true)
    {
	    smooth = true;
        if (needBack != null && needIcon != null)
        {
            iconVisibleTimer = maxVisibleTimer / div;

            var _needIcon = string.Empty;
            if (myState != null && myState.currentState != null)
            {
                _needIcon = myState.currentState.needIcon();
            }
            if (string.IsNullOrEmpty(_needIcon))
            {
                switchIconsOff();
            }
            else
            {
                Color32 color = (Color32)needBack.transform.renderer.material.color;
                color.a = 255;
                needBack.transform.renderer.material.color = color;
                needIcon.alpha = 1f;
                if (needIcon.spriteName != _needIcon)
                {
                    needIcon.spriteName = _needIcon;
                    needIcon.MakePixelPerfect();
                    // Fits the pixel-perfect size to 0.2 on its longer side and keeps the aspect
                    // ratio, so a scale of 40 by 20 becomes 0.2 by 0.1.
                    if (needIcon.transform.localScale.x < needIcon.transform.localScale.y)
                    {
                        needIcon.transform.localScale = new Vector3(0.2f * needIcon.transform.localScale.x / needIcon.transform.localScale.y, 0.2f, 1);
                    }
                    else
                    {
                        needIcon.transform.localScale = new Vector3(0.2f, 0.2f * needIcon.transform.localScale.y / needIcon.transform.localScale.x, 1);
                    }
                    // Calibration runs only when the sprite changed, so repeated calls with the
                    // same icon leave the positions alone.
                    if (needCalibrate)
                        BubbleCalibrations();
                }
                if (!needBack.gameObject.activeSelf)
                {
                    needBack.gameObject.SetActive(true);
                }
                if (!needIcon.gameObject.activeSelf)
                {
                    needIcon.gameObject.SetActive(true);
                }
            }
        }
    }

    public void JustShowIcon(int div = 1)
    {
        // With smooth off, Update still counts down and hides the bubble but never changes its
        // alpha. This path does not rescale the sprite.
        smooth = false;
        if (needBack != null && needIcon != null)
        {
            iconVisibleTimer = maxVisibleTimer / div;

            var _needIcon = string.Empty;
            if (myState != null && myState.currentState != null)
            {
                _needIcon = myState.currentState.needIcon();
            }
            if (string.IsNullOrEmpty(_needIcon))
            {
                switchIconsOff();
            }
            else
            {
                Color32 color = (Color32)needBack.transform.renderer.material.color;
                color.a = 255;
                needBack.transform.renderer.material.color = color;
                needIcon.alpha = 1f;
                needIcon.spriteName = _needIcon;
                if (!needBack.gameObject.activeSelf)
                {
                    needBack.gameObject.SetActive(true);
                }
                if (!needIcon.gameObject.activeSelf)
                {
                    needIcon.gameObject.SetActive(true);
                }
            }
        }
    }

    public void switchIconsOff()
    {
        iconVisibleTimer = -1f;
        if (needBack != null && needBack.gameObject.activeSelf)
        {
            needBack.gameObject.SetActive(false);
        }
        if (needIcon != null && needIcon.gameObject.activeSelf)
        {
            needIcon.gameObject.SetActive(false);
        }
    }

    public void BubbleCalibrations()
    {
        // Copying the icon's rotation first resets the background before the optional 180-degree
        // turn, so repeated calls do not stack rotations. The two layouts mirror each other by
        // swapping x and z.
        needBack.transform.localRotation = needIcon.transform.localRotation;
        if (myState.revert)
        {
            needBack.transform.localPosition = new Vector3(0.52f, 0.675f, 0.42f);
            needIcon.transform.localPosition = new Vector3(0.59f, 0.535f, 0.23f);
        }
        else
        {
            needBack.transform.localPosition = new Vector3(0.42f, 0.675f, 0.52f);
            needBack.transform.Rotate(0, 180f, 0);
            needIcon.transform.localPosition = new Vector3(0.23f, 0.535f, 0.59f);
        }
    }
}
