// Stand-in for the UI databases (ScriptableObject assets) the scene's DatabaseHandler held: blank art under the names the game asks for.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills DatabaseHandler's databases as the editor did: the sprites looked up by name, the club cards' looks by
/// rarity and by terrain, the customization cards' looks by rarity, the boxes by category and the chat's reward data.
/// </summary>
public static class UIDatabasesPlaceholder
{
    private static readonly string[] SpriteNames =
    {
        "DEFAULT", "sp_HardCurrency_1", "sp_HardCurrency_2", "sp_HardCurrency_3", "sp_SoftCurrency_1", "sp_SoftCurrency_2", "sp_SoftCurrency_3",
        "sp_ShopMaskGrass", "sp_ShopMaskSand", "sp_ShopMaskIce", "sp_VideoAds", "sp_VideoAdsOn", "sp_BoxTimedCommon",
        "sp_BoxCommon", "sp_BoxPremium", "sp_BoxVip", "sp_ModeExtra",
        "sp_BoxTimedPremium", "sp_BoxTimedVip", "sp_Close", "sp_GoldenShot", "sp_PromoPack_0", "sp_PomPack_0",
        "sp_Tier1Logo", "sp_Tier1Snap", "sp_Tier2Logo", "sp_Tier2Snap", "sp_Tier100Logo", "sp_Tier100Snap",
        "sp_Tier200Logo", "sp_Tier200Snap", "sp_Tier1001Logo", "sp_Tier1001Snap", "sp_Tier1002Logo", "sp_Tier1002Snap"
    };

    public static void Build(DatabaseHandler handler)
    {
        List<ScriptableObject> databases = new List<ScriptableObject>
        {
            Database<SpriteDatabase, Sprite>(SpriteNames, name => new Sprite()),
            Database<UIClubsCategoryDataBase, UIClubsCategoryData>(Enum.GetNames(typeof(CustomizationItemRarity)), name => ClubsCategory(name)),
            Database<UIClubsTerrainDatabase, UIClubsTerrainData>(Enum.GetNames(typeof(TerrainType)), name => ScriptableObject.CreateInstance<UIClubsTerrainData>()),
            Database<UICustomizationsDatabase, UICustomizationData>(Enum.GetNames(typeof(CustomizationItemRarity)), name => ScriptableObject.CreateInstance<UICustomizationData>()),
            Database<BoxDatabase, BoxData>(Enum.GetNames(typeof(BoxCategory)), name => ScriptableObject.CreateInstance<BoxData>()),
            Database<UIRewardDatabase, UIRewardData>(new[] { "RewardData" }, name => RewardData())
        };
        UIPrefabsPlaceholder.Wire(handler, "databases", databases);
    }

    private static UIClubsCategoryData ClubsCategory(string rarity)
    {
        UIClubsCategoryData data = ScriptableObject.CreateInstance<UIClubsCategoryData>();
        data.Rarity = (CustomizationItemRarity)Enum.Parse(typeof(CustomizationItemRarity), rarity);
        return data;
    }

    // the chat of each bot level, with the asset's defaults
    private static UIRewardData RewardData()
    {
        UIRewardData data = ScriptableObject.CreateInstance<UIRewardData>();
        foreach (golf.ownership_info.level_type level in Enum.GetValues(typeof(golf.ownership_info.level_type)))
        {
            ChatBotData chatBot = new ChatBotData();
            chatBot.botType = level;
            data.chatBots.Add(chatBot);
        }
        return data;
    }

    private static D Database<D, T>(string[] names, Func<string, T> make) where D : ScriptableObject where T : UnityEngine.Object
    {
        List<T> resources = new List<T>();
        foreach (string name in names)
        {
            T resource = make(name);
            resource.name = name;
            resources.Add(resource);
        }
        D database = ScriptableObject.CreateInstance<D>();
        UIPrefabsPlaceholder.Wire(database, "resources", resources);
        return database;
    }
}
