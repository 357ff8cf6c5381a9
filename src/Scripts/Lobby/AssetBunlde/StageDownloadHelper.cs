/*
 * Starts asset bundle downloads for holes chosen by the stage download config: one set for right
 * after the tutorial, and one set for the level after the player's current level. Each hole is
 * requested on its own from both the environment-and-holes manager and the monkey database
 * manager, and null config entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StageDownloadHelper
{
	/// <summary>
	/// Requests the holes listed for right after the tutorial without checking tutorial or player
	/// state.
	/// </summary>
	public static void PreloadFirstHolesForTutorial()
	{
		List<int> holesToDownload = new List<int>();
		List<HoleConfig> holesToDownloadRightAfterTutorial = ConfigurationManager.Instance
            .StageDownloadHelperConfigs.GetHolesToDownloadRightAfterTutorial();

        int count = holesToDownloadRightAfterTutorial.Count;
        for(int i = 0; i < count; i++)
        {
            HoleConfig holeConfig = holesToDownloadRightAfterTutorial[i];
            if (holeConfig == null) continue;

            int environemntId = holeConfig.EnvironemntId;
            
            // A fresh one-element list per hole, so each hole becomes its own request to both
            // managers, paired with its environment id.
            List<int> holeIds = new List<int>();
            holeIds.Add(holeConfig.ID);

            // Environment and Holes bundle
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(environemntId, holeIds);

            // Monkey database bundle
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(environemntId, holeIds);
        }
	}

	public static void DownloadBundlesInBackground()
	{
		// Does nothing until activity details exist and the MatchWithBotFirstGameplay tutorial
		// state is done.
		if(PlayerData.Instance.ActivityDetails == null) return;

		bool hasFinishedTutorial = TutorialManager.Instance.GetStateDone(typeof(MatchWithBotFirstGameplay));
		if(!hasFinishedTutorial) return;

		int playerLevel = PlayerData.Instance.ActivityDetails.Level;
        
        // Downloads ahead of the player: at level 4 this fetches the holes configured for level 5.
        DownloadBundlesForLevel(playerLevel + 1);

	}

	static void DownloadBundlesForLevel(int playerLevel)
	{
		List<HoleConfig> holesToDownload = ConfigurationManager.Instance
            .StageDownloadHelperConfigs.GetHolesToDownloadForLevel(playerLevel);

        int count = holesToDownload.Count;
        for(int i = 0; i < count; i++)
        {
            HoleConfig holeConfig = holesToDownload[i];
            if (holeConfig == null) continue;

            int environemntId = holeConfig.EnvironemntId;
            
            List<int> holeIds = new List<int>();
            holeIds.Add(holeConfig.ID);

            // Environment and Holes bundle
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(environemntId, holeIds);

            // Monkey database bundle
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(environemntId, holeIds);
        }
	}
}
