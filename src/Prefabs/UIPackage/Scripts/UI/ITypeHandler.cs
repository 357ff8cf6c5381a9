/*
 * Declares a generic check of whether a UIObject subtype is handled.
 */
using UnityEngine;

public interface ITypeHandler
{
	bool HandlesTypeOf<K>() where K : UIObject;
}
