public static class GolfPlayerHelper
{
    private static readonly TerrainType[] clubTerrains = { TerrainType.Grass, TerrainType.Sand, TerrainType.Ice };

    // The local player as a room match needs it: who they are and what they have equipped.
    public static golf.golf_player BuildPlayerCustomization()
    {
        var player = new golf.golf_player
        {
            user_id = PlayerData.Instance.Id,
            display_name = PlayerData.Instance.CoreDetails.DisplayName,
            equipped_items = new golf.equipped_items()
        };

        player.equipped_items.ball_items.AddRange(
            Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(CustomizationSlotEnum.SPECIAL_SKIN).GetEquippedItems());

        for (int i = 0; i < clubTerrains.Length; i++)
        {
            Club club = ClubsManager.Instance.GetEquippedClubForTerrainType(clubTerrains[i]);
            if (club != null)
            {
                player.equipped_items.clubs.Add(club.Config.Id);
            }
        }

        return player;
    }
}
