using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of customization items, from the "customizationItemsList" table. The type of an item
/// follows its id: 0-499 ball skins, 500-999 clubs, 1000-1499 trails, 1500-2999 hole effects.
/// </summary>
public class CharacterCustomizationManager : Manager<CharacterCustomizationManager>
{
    public const int CLUB_TYPE_ID = 2;

    [SerializeField]
    private List<CharacterCustomizationModelSO> models;

    private Dictionary<int, CustomizationItemData> items;

    private void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigurationFileProcessed;
    }

    private void OnConfigurationFileProcessed()
    {
        items = null;
    }

    public CustomizationItemData GetCustomizationItem(int id)
    {
        CustomizationItemData item;
        Items.TryGetValue(id, out item);
        return item;
    }

    public CharacterCustomizationModelSO GetCustomizationModel(string modelName)
    {
        return models.Find(model => model != null && model.name.ToLower() == modelName);
    }

    /// <summary>The items of a kind (balls and/or clubs) in a menu group, owned and/or not owned, by rarity when asked.</summary>
    public List<CustomizationItemData> GetFilteredItems(CharacterFilterFlag filter, CharacterCustomizationModelSO.EquipmentUIGroups group, bool owned, bool notOwned, bool sortByRarity)
    {
        List<CustomizationItemData> result = new List<CustomizationItemData>();
        foreach (CustomizationItemData item in Items.Values)
        {
            bool isClub = item.Type.ID == CLUB_TYPE_ID;
            if ((filter & (isClub ? CharacterFilterFlag.Club : CharacterFilterFlag.Ball)) == 0)
            {
                continue;
            }
            if (!isClub && GroupOf(item.Type.ID) != group)
            {
                continue;
            }
            bool isOwned = PlayerData.Instance.UserProducts.IsProductOwned(item.ID);
            if (isOwned ? owned : notOwned)
            {
                result.Add(item);
            }
        }
        if (sortByRarity)
        {
            result.Sort((a, b) => a.Rarity.CompareTo(b.Rarity));
        }
        return result;
    }

    public void SendItemUpgradeAchievementEvent(int slotId, int itemId, int level, CustomizationItemRarity rarity, int upgradesCount)
    {
        if (AchievementsManager.Instance == null)
        {
            return;
        }
        Dictionary<string, object> context = new Dictionary<string, object>();
        context.Add("slotId", slotId);
        context.Add("itemId", itemId);
        context.Add("itemLevel", level);
        context.Add("itemRarity", (int)rarity);
        context.Add("upgradesCount", upgradesCount);
        AchievementsManager.Instance.AchievementEvent<item_upgrade>(context);
    }

    private Dictionary<int, CustomizationItemData> Items
    {
        get
        {
            if (items == null)
            {
                items = new Dictionary<int, CustomizationItemData>();
                Dictionary<int, CustomizationItemConfig> configs = ConfigurationManager.Instance.CustomizationConfigs.GetItems();
                if (configs != null)
                {
                    foreach (CustomizationItemConfig config in configs.Values)
                    {
                        items.Add(config.ID, Create(config));
                    }
                }
            }
            return items;
        }
    }

    private CustomizationItemData Create(CustomizationItemConfig config)
    {
        CustomizationItemData item = new CustomizationItemData();
        item.ID = config.ID;
        item.Rarity = config.Rarity;
        item.Type = new CustomizationItemData.ItemType { ID = TypeOf(config.ID) };

        ClubConfig club;
        if (item.Type.ID == CLUB_TYPE_ID && ConfigurationManager.Instance.ClubConfigs.ClubConfigsById != null
            && ConfigurationManager.Instance.ClubConfigs.ClubConfigsById.TryGetValue(config.ID, out club))
        {
            item.Tag = club.Tag;
        }
        else
        {
            item.Tag = "item_" + config.ID;
        }

        CharacterCustomizationModelSO model = GetCustomizationModel(item.Tag.ToLower());
        if (item.Type.ID == (int)CustomizationTypeEnum.SPECIAL_SKIN || item.Type.ID == CLUB_TYPE_ID)
        {
            item.Model = model;
        }
        else
        {
            item.OtherModel = model;
        }
        return item;
    }

    private static int TypeOf(int id)
    {
        if (id < 500)
        {
            return (int)CustomizationTypeEnum.SPECIAL_SKIN;
        }
        if (id < 1000)
        {
            return CLUB_TYPE_ID;
        }
        if (id < 1500)
        {
            return (int)CustomizationTypeEnum.TRAIL;
        }
        return (int)CustomizationTypeEnum.HOLE_EFFECT;
    }

    private static CharacterCustomizationModelSO.EquipmentUIGroups GroupOf(int typeId)
    {
        if (typeId == (int)CustomizationTypeEnum.TRAIL)
        {
            return CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail;
        }
        if (typeId == (int)CustomizationTypeEnum.HOLE_EFFECT)
        {
            return CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect;
        }
        return CharacterCustomizationModelSO.EquipmentUIGroups.skins;
    }
}
