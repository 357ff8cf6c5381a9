/*
 * Transform helpers: delete all descendants depth first, or gather components of one type from the
 * subtree, inactive objects included.
 */
using UnityEngine;

public static class TransformExtension
{
	public static void DestroyChildrenRecursive(this Transform pTransform, bool bImmediate = true)
	{
		// Walking backwards keeps the child indices valid while DestroyImmediate removes children
		// at once.
		for(int i = pTransform.childCount - 1; i >= 0; i--)
		{
			if(pTransform.GetChild(i).childCount > 0)
				DestroyChildrenRecursive(pTransform.GetChild(i), bImmediate);

			if(bImmediate)
				Object.DestroyImmediate(pTransform.GetChild(i).gameObject);
			else
				Object.Destroy(pTransform.GetChild(i).gameObject);
		}
	}

	public static T[] GetAllComponents<T>(this Transform pTransform)
	{
		return pTransform.GetComponentsInChildren<T>(true);
	}
}
