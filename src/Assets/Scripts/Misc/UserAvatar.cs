/*
 * Builds avatar image URLs and fetches avatar sprites through SpriteCacheManager, with a static
 * default sprite as the last fallback. An instance follows one avatar: its constructor starts a
 * cache request, and the success and failure callbacks store the sprite and notify the owner. A
 * failed user avatar is requested again with the default image URL. If that URL also fails, the
 * default sprite is used, so the owner's callback still runs.
 */
using golf;
using System;
using UnityEngine;

public class UserAvatar
{
	/// <summary>
	/// Path prefix for avatar URLs; GetAvatarUrl appends "avatar/" and the user id after it.
	/// </summary>
	public const string PROFILE_AVATAR_URL = "/v1/user/";
	
	private Sprite sprite = null;
	private static Sprite defaultSprite = null;
	private Action onSpriteReadyAction = null;
	
	
	public Sprite AvatarSprite { get { return sprite; } }
	public static Sprite DefaultSprite { get { return defaultSprite; } }

	/// <summary>
	/// Requested pixel size of an avatar; Default adds no size segment to the URL.
	/// </summary>
	public enum SizeTier
    {
		Default = 0,
		Small = 1, 	// 128*128
		Normal = 2, // 320*320
		Large = 3, // 480*480
    }

	/// <summary>
	/// Guests request the default image URL. The ready callback is stored before the cache call, so
	/// it is in place no matter when the callbacks arrive.
	/// </summary>
	public UserAvatar(string userId, bool isGuest, Action onSpriteReady)
	{
		string avatarUrl = GetAvatarUrl(userId);
		if (isGuest)
			avatarUrl = GetDefaultAvatarUrl();
		
		onSpriteReadyAction = onSpriteReady;
		sprite = SpriteCacheManager.Instance.GetSpriteFromCache(
			avatarUrl, 
			SpriteCacheManager.PERMANENT_CATEGORY, 
			OnSpriteReceived,
			OnSpriteReceivedFailed);
	}
	
	private void OnSpriteReceived(Sprite sprite, string url)
	{
		this.sprite = sprite;
		
		if (onSpriteReadyAction != null)
			onSpriteReadyAction.Invoke();
	}

	/// <summary>
	/// Comparing against the default URL ends the fallback chain after one extra request.
	/// </summary>
	private void OnSpriteReceivedFailed(string url)
	{
		if (url.Equals(GetDefaultAvatarUrl()))
        {
			OnSpriteReceived(defaultSprite, url);
        }
        else
        {
			SpriteCacheManager.Instance.GetSpriteFromCache(
				GetDefaultAvatarUrl(),
				SpriteCacheManager.PERMANENT_CATEGORY,
				OnSpriteReceived,
				OnSpriteReceivedFailed);
		}
	}
		
	public static void SetDefaultAvatarSprite(Sprite defaultSprite)
	{
		UserAvatar.defaultSprite = defaultSprite;
	}
	
	public static string GetDefaultAvatarUrl()
	{
		return BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/gfx/Match_Screen_Default_Image.png";
	}
	
	public static string GetAvatarUrl(string userId)
    {
		return GetAvatarUrl(userId, SizeTier.Default);
    }

	public static string GetAvatarUrl(string userId, SizeTier sizeTier)
    {
		ServerData serverData = GolfNetworkManager.Instance.CurrentServerData;
		string port = "443";

		if (serverData.Category == ServerData.ServerCategory.Romagnoli ||
			serverData.Category == ServerData.ServerCategory.Pellegrino ||
			serverData.Category == ServerData.ServerCategory.Crivello ||
			serverData.Category == ServerData.ServerCategory.Gentile)
		{
			return "http://" + serverData.Url + ":" + serverData.LocalPort + PROFILE_AVATAR_URL + "avatar/" + userId + SizeOption(sizeTier);
		}
		return "https://" + serverData.Url + ":" + port + PROFILE_AVATAR_URL + "avatar/" + userId + SizeOption(sizeTier);
	}

	private static string SizeOption(SizeTier sizeTier)
    {
        switch (sizeTier)
        {
			case SizeTier.Small:
				return "/size/128"; 
			case SizeTier.Normal:
				return "/size/320";
			case SizeTier.Large:
				return "/size/480";
			default:
				return string.Empty;
        }
    }

	/// <summary>
	/// The local player's id returns PlayerData's sprite without a request, and avatarUrl stays
	/// empty. Empty ids and ids starting with "Guest_" use the default image in the permanent
	/// cache. Other ids use the sized avatar in the temporary cache. A null cache result is
	/// replaced by the default sprite.
	/// </summary>
	public static Sprite GetOrRequestUserAvatar(string userId, Action<Sprite, string> OnAvatarReceived, Action<string> OnAvatarFailedReceived,
		out string avatarUrl, SizeTier spriteSize = SizeTier.Small)
	{
		avatarUrl = string.Empty;
		
		if (userId == PlayerData.Instance.CoreDetails.Id)
		{
			return PlayerData.Instance.AvatarSprite;
		}
		
		Sprite avatarSprite = null;
		string cacheCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
		if (string.IsNullOrEmpty(userId) || userId.StartsWith("Guest_"))
		{
			avatarUrl = GetDefaultAvatarUrl();
			cacheCategory = SpriteCacheManager.PERMANENT_CATEGORY;
		}
		else
        {
			avatarUrl = GetAvatarUrl(userId, spriteSize);
		}
        
		avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, cacheCategory, OnAvatarReceived, OnAvatarFailedReceived);
		
		if (avatarSprite == null)
		{
			avatarSprite = defaultSprite;
		}
						
		return avatarSprite;
	}
	
}
