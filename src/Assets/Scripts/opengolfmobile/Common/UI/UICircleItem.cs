/*
 * Colours and fades a circle marker: the border images can be tinted by ring level and half-faded,
 * and the inner image is hidden once achieved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICircleItem : MonoBehaviour
{
	[SerializeField]
	private GameObject Inner;
	[SerializeField]
	private GameObject BorderContainer;

	private Color OutColor = new Color32(132, 254, 255, 255);
	private Color MidColor = new Color32(226, 255, 133, 255);
	private Color InnerColor = new Color32(244, 197, 108, 255);

	/// <summary>
	/// Ids 1, 2 and 3 pick the inner, middle and outer ring colour; any other id paints the border
	/// black.
	/// </summary>
	public void SetBorderColor(int id)
	{
		Color finalColor;
		switch (id)
		{
			case 1: finalColor = InnerColor; break;
			case 2: finalColor = MidColor; break;
			case 3: finalColor = OutColor; break;
			default: finalColor = Color.black; break;
		}
		Image[] allInners = BorderContainer.GetComponentsInChildren<Image>();
		foreach (Image i in allInners)
		{
			i.GetComponent<Image>().color = finalColor;
		}
	}

	public void SetAchieved(bool achieved)
	{
		Color c = Inner.GetComponent<Image>().color;
		c.a = achieved ? 0 : 1;
		Inner.GetComponent<Image>().color = c;
	}

	public void SetBorderAlpha(bool achieved)
	{
		// Copies the first border image's colour with the new alpha onto every border image, so
		// all of them take that image's tint; at least one Image must sit under BorderContainer.
		Image[] allInners = BorderContainer.GetComponentsInChildren<Image>();
		Color c = allInners[0].GetComponent<Image>().color;
		c.a = achieved ? 0.5f : 1f;
		foreach (Image i in allInners)
		{
			i.GetComponent<Image>().color = c;
		}
	}
}
