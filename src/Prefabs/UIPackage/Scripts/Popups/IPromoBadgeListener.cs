/*
 * Declares a single parameterless OnRefreshBadgeState callback for implementers to handle.
 */
using UnityEngine;

public interface IPromoBadgeListener
{
	void OnRefreshBadgeState();
}
