using UnityEngine;

/// <summary>
/// specifies a system that can be shown
/// </summary>
public interface IShowable
{
	/// <summary>
	/// Show by type returns the object shown. Show(obj) targets one given instance.
	/// </summary>
	T Show<T>() where T : UIObject;
	void Show(UIObject obj);
}
