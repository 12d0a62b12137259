/*
 * Full-screen loading cover: show hides the listed UI anchors and disables input, and hide
 * restores both and deactivates the cover.
 */
using UnityEngine;

// класс предзагрузчика. устанавливает размеры и закрывает сцену при запуске приложения на время инициализации сервисов

public class preloader : MonoBehaviour
{
	public UITexture texture;
	public static preloader instance;
	public UIAnchor[] disabling;
	float sx, sy;
	Vector3 ls;

	void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		// The original scale is cached once. The texture is then scaled by the larger screen ratio
		// so it covers the screen, so 960x640 on 1280x720 gives 1.33.
		if (sx == 0)
		{
			sx = texture.transform.localScale.x;
			sy = texture.transform.localScale.y;
			ls = texture.transform.localScale;
		}
		texture.MakePixelPerfect();
		float u = Screen.width / sx;
		float v = Screen.height / sy;
		texture.transform.localScale = ls * ((u > v) ? u : v) * UIRoot.list[0].pixelSizeAdjustment;
	}

	public void show()
	{
		enableAnchors(false);
		gameObject.SetActive(true);
		Control.Disable();
	}

	public void hide()
	{
		enableAnchors(true);
		Control.Enable();
		gameObject.SetActive(false);
	}

	void enableAnchors(bool pEna)
	{
		foreach (UIAnchor anc in disabling)
			anc.gameObject.SetActive(pEna);
	}
}
