/*
 * A balloon popup that shows a localized text at a given position, bobbing up and down, and hides
 * itself after a delay unless told not to. Setup only stores the values; InvokeShowStart applies
 * them when the UI manager shows the popup, and Update counts time toward the automatic hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBalloon : UIPopup
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private RectTransform contentPanel;

	[SerializeField]
	private UIAnimateFloating floatingAnimation;

	private string textId;

	private float elapsed;

	private Vector2 position;

	private bool autocloses = true;

	private float closeTime = 3F;


    public void Setup(string textId, Vector2 position, float closeTime=3.0F, bool autocloses=true)
	{
		this.textId = textId;

		this.closeTime = closeTime;
		this.autocloses = autocloses;
		this.position = position;
	}

	/// <summary>
	/// Also sizes the content panel to the container's local rectangle, from corner 0 (bottom-left)
	/// to corner 2 (top-right); a 200 by 100 container gives a sizeDelta of (200, 100).
	/// </summary>
	public void Setup(string textId, Vector2 position, RectTransform container, float closeTime=3.0F, bool autocloses=true)
	{
		this.textId = textId;

		this.closeTime = closeTime;
		this.autocloses = autocloses;
		this.position = position;

		Vector3[] corners = new Vector3[4];
		container.GetLocalCorners(corners);

		float w  = corners[2].x - corners[0].x;
		float h = corners[2].y - corners[0].y;

		if(container!=null){
			contentPanel.sizeDelta=new Vector2(w,h);
		}
    }

	public void OnTapRelease()
	{
		UIManager.Instance.Hide<UIBalloon>();
	}

	protected override void InvokeShowStart()
	{
		contentPanel.position = position;

        Vector2 initialPos = contentPanel.anchoredPosition;
		// Floats between 5 units below and 5 units above the anchored position reached after
		// placing the panel.
		floatingAnimation.SetPositions(new Vector2(initialPos.x, initialPos.y - 5), new Vector2(initialPos.x, initialPos.y + 5));
		floatingAnimation.StartAnimation();

		if (!string.IsNullOrEmpty(textId))
		{
			text.text = LocalizationManager.Instance.GetLocaleString(textId);
		}
        elapsed = 0f;

		base.InvokeShowStart();
	}

	protected override void InvokeHideStart()
	{
		floatingAnimation.StopAnimation();

		base.InvokeHideStart();
	}

	protected override void Update()
	{
		base.Update();

		if (autocloses)
		{
			elapsed += Time.deltaTime;

			if (elapsed >= closeTime)
			{
				OnTapRelease();
				// Cleared so the hide is requested only once; it stays off until Setup runs again.
				autocloses = false;
			}
		}
	}
}
