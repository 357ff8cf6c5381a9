using System;
using UnityEngine;

/// <summary>
/// specifies an object that has show events
/// </summary>
public interface IShowableEvents
{
	/// <summary>
	/// Both events pass the UIObject being shown, at the start and at the end.
	/// </summary>
	event Action<UIObject> ShowStart;
	event Action<UIObject> ShowEnd;
}
