/*
 * Shows a 0–1 power value as a percentage with three decimals, so 0.5 becomes "50.000".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBallPowerMeter : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private void Reset()
	{
		text = GetComponentInChildren<Text>();
	}

	public void SetValue(float normalizedValue)
	{
		text.text = (normalizedValue * 100).ToString("###.000");
	}
}
