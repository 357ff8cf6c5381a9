/*
 * Serves sprites and textures from two serialized lists keyed by string ID, filled in the
 * inspector rather than downloaded. Every lookup is a linear scan where the first entry with a
 * matching, case-sensitive ID wins, and entries or IDs that are null are skipped. Results go out
 * synchronously, through an IListener, an Action callback or a direct return value, before the
 * call returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DynamicImageCacher : Manager<DynamicImageCacher>
{
    public interface IListener
    {
        void OnSpriteLoaded(DynamicImageCacher.SpriteIdentifier spriteIdentifier);
        void OnSpriteLoadingFailed(string id);
        void OnTextureLoaded(DynamicImageCacher.TextureIdentifier textureIdentifier);
        void OnTextureLoadingFailed(string id);
    }

    [Serializable]
    public class SpriteIdentifier
    {
        /// <summary>
        /// Lookup key, compared with string.Equals, so "Icon" and "icon" are different entries.
        /// </summary>
        public string id;
        public Sprite sprite;

        public SpriteIdentifier(string id, Sprite sprite)
        {
            this.id = id;
            this.sprite = sprite;
        }
    }

    [Serializable]
    public class TextureIdentifier
    {
        public string id;
        public Texture texture;

        public TextureIdentifier(string id, Texture texture)
        {
            this.id = id;
            this.texture = texture;
        }
    }

    /// <summary>
    /// Searched front to back, so if two entries share an ID, only the earlier one is ever
    /// returned.
    /// </summary>
    [SerializeField]
    public List<DynamicImageCacher.SpriteIdentifier> allSprites;

    [SerializeField]
    public List<DynamicImageCacher.TextureIdentifier> allTextures;

    /// <summary>
    /// Calls exactly one of OnSpriteLoaded or OnSpriteLoadingFailed, immediately and on the
    /// caller's thread. A null id never matches, because Equals(null) is false, so it reports
    /// failure.
    /// </summary>
    public void LoadSpriteWithID(DynamicImageCacher.IListener listener, string id)
    {
        for (int i = 0; i < this.allSprites.Count; i++)
        {
            if (this.allSprites[i] != null && this.allSprites[i].id != null && this.allSprites[i].id.Equals(id))
            {
                listener.OnSpriteLoaded(this.allSprites[i]);
                return;
            }
        }
        listener.OnSpriteLoadingFailed(id);
    }

    /// <summary>
    /// Callback variant: it receives (true, sprite) on a match and (false, null) otherwise. A match
    /// whose sprite field is null still reports true.
    /// </summary>
    public void LoadSpriteWithID(string id, Action<bool, Sprite> callback)
    {
        for (int i = 0; i < this.allSprites.Count; i++)
        {
            if (this.allSprites[i] != null && this.allSprites[i].id != null && this.allSprites[i].id.Equals(id))
            {
                callback(true, this.allSprites[i].sprite);
                return;
            }
        }
        callback(false, null);
    }

    /// <summary>
    /// Texture counterpart of the listener-based sprite lookup, with the same first-match and
    /// failure rules.
    /// </summary>
    public void LoadTextureWithID(DynamicImageCacher.IListener listener, string id)
    {
        for (int i = 0; i < this.allTextures.Count; i++)
        {
            if (this.allTextures[i] != null && this.allTextures[i].id != null && this.allTextures[i].id.Equals(id))
            {
                listener.OnTextureLoaded(this.allTextures[i]);
                return;
            }
        }
        listener.OnTextureLoadingFailed(id);
    }

    public void LoadTextureWithID(string id, Action<bool, Texture> callback)
    {
        for (int i = 0; i < this.allTextures.Count; i++)
        {
            if (this.allTextures[i] != null && this.allTextures[i].id != null && this.allTextures[i].id.Equals(id))
            {
                callback(true, this.allTextures[i].texture);
                return;
            }
        }
        callback(false, null);
    }

    public void StopAllRequests(DynamicImageCacher.IListener listener)
    {

    }

    public void StopRequest(DynamicImageCacher.IListener listener, string id)
    {

    }

    /// <summary>
    /// Plain lookup that returns null both when no entry matches and when the matching entry holds
    /// no sprite, so callers can't tell the two apart.
    /// </summary>
    public Sprite GetLoadedSprite(string id)
    {
        for (int i = 0; i < this.allSprites.Count; i++)
        {
            if (this.allSprites[i] != null && this.allSprites[i].id != null && this.allSprites[i].id.Equals(id))
            {
                return this.allSprites[i].sprite;
            }
        }
        return null;
    }

    public Texture GetLoadedTexture(string id)
    {
        for (int i = 0; i < this.allTextures.Count; i++)
        {
            if (this.allTextures[i] != null && this.allTextures[i].id != null && this.allTextures[i].id.Equals(id))
            {
                return this.allTextures[i].texture;
            }
        }
        return null;
    }
}
