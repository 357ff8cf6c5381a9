using System.Collections.Generic;

public class ShopSectionConfig
{
    public string SectionName;
    public string SectionDescription;
    public string SectionID;
    public string SectionPrefabName;
    public string ItemPrefabName;
    public float SpaceBelow;
    public float ForceSize;
    public bool ShowInPage;
    public bool ShowInPopup;
    public List<ProductData> Purchases;
}
