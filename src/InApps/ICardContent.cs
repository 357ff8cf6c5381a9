/*
 * Declares card content set up from a BoxItem and UICard, with rotation, reveal, input and
 * teardown hooks plus size and position queries.
 */
using UnityEngine;

public interface ICardContent
{
	void Setup(BoxItem item, UICard uiCard);

	void Refresh();

	void OnClick();

	bool UseUiBtns();

	void OnStartRotation();

	void OnShown();

	void OnEndRotation();

	bool IsDifferentRarityLevel(CustomizationItemRarity rarity);

	bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack);

	void Destroy();

	void SetInputEnabled(bool value);

	Vector2 GetSize();

	Vector3 GetPos();
}
