/*
 * Asset holding a box category's model, animator, icon, shop display info and opening effect.
 */
using UnityEngine;

public class BoxData : ScriptableObject
{
	public BoxCategory category;

	public GameObject boxMdl;

	public RuntimeAnimatorController runtimeAnimatorController;

	public Sprite icon;

	public UIShopBoxItem.ShopBoxUIInfo shopUIInfo;

	public GameObject FxOpen;
}
