// Stand-in for the free items popup's prefab: its row of progressive video-ad rewards, built in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the free items popup the progressive reward items its prefab held (one per step of the video-ad ladder).
/// </summary>
public static class UIFreeCoinsPopupPlaceholder
{
    private const int Steps = 3;

    public static void Build(UIFreeCoinsPopup popup)
    {
        Transform row = UIPrefabsPlaceholder.Part(popup.transform, "Progressives").transform;
        List<ProgressiveRewardAdContent> progressives = popup.GetAllProgressives();
        for (int i = 1; i <= Steps; i++)
        {
            progressives.Add(UIPrefabsPlaceholder.Part<ProgressiveRewardAdContent>(row, "Progressive" + i));
        }
    }
}
