/*
 * Declares concrete, serializable database assets for boxes, UI pages, popups, scrollables, shared
 * objects, debug objects, club data, sprites and customizations.
 */
using System;
using UnityEngine;

/// <summary>
/// Each subclass only fixes the element type; all lookup behaviour comes from Database.
/// </summary>
[Serializable]
public class BoxDatabase : Database<BoxData>
{
}
[Serializable]
public class UIClubsCategoryDataBase : Database<UIClubsCategoryData>
{
}
[Serializable]
public class UIPageDatabase : Database<UIPage>
{
}
[Serializable]
public class UIPopupDatabase : Database<UIPopup>
{
}
[Serializable]
public class UIScrollableDatabase : Database<UIScrollableObject>
{
}
[Serializable]
public class UISharedDatabase : Database<UISharedObject>
{
}
[Serializable]
public class UIDebugDatabase : Database<UIDebugObject>
{
}
[Serializable]
public class UIClubsTerrainDatabase : Database<UIClubsTerrainData>
{
}
[Serializable]
public class SpriteDatabase : Database<Sprite>
{
}
[Serializable]
public class UICustomizationsDatabase : Database<UICustomizationData>
{
}
