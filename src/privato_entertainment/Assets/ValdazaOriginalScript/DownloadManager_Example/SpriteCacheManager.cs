/*
 * Caches sprites downloaded from URLs, keeping one cache controller per category key in a
 * dictionary filled in Awake. A caller asks for a sprite by id, and that id also serves as its
 * download URL. A hit returns the sprite at once; a miss parks the caller's callbacks under that
 * id and, for the first caller only, queues a download. Each controller runs its downloads one
 * after another through a coroutine on the game manager, turns each texture into a sprite, caches
 * it, and then answers every parked caller for that id. Cached ids sit in a queue ordered from
 * least to most recently used, which drives eviction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteCacheManager : MonoBehaviour
{

	public static SpriteCacheManager Instance;

	public static string PERMANENT_CATEGORY = "p"; 
	public static string TEMPORARY_CATEGORY = "t";

	private Dictionary<string, SpritesCacheController> spritesCacheControllerDictionary;

	/// <summary>
	/// Pairs the success and failure callbacks of one caller waiting on an id.
	/// </summary>
	private struct RequestData
	{
		public Action<Sprite, string> OnReceivedCallback;
		public Action<string> OnFailedCallback;
	}

	/// <summary>
	/// Forwards to the category's controller, so an unknown category throws KeyNotFoundException
	/// from the dictionary indexer. On a hit it returns the sprite; on a miss it returns null and
	/// the result comes later through a callback.
	/// </summary>
	public Sprite GetSpriteFromCache(string spriteId, string catecory, Action<Sprite, string> OnReceivedCallback, Action<string> OnFailedCallback)
	{
		return spritesCacheControllerDictionary[catecory].GetSpriteFromCache(spriteId, OnReceivedCallback, OnFailedCallback);
	}

	public void ClearCache(string category)
	{
		spritesCacheControllerDictionary[category].ClearCache();
    }

	public bool SpriteIsCached(string spriteId, string catecory)
	{
		return spritesCacheControllerDictionary[catecory].SpriteIsCached(spriteId);
	}

	public int GetCacheSize(string catecory)
	{
		return spritesCacheControllerDictionary[catecory].CacheSize;
	}

	/// <summary>
	/// A new size takes effect on the next insertion, which removes at most one sprite, so
	/// shrinking below the current count does not trim the cache at once.
	/// </summary>
	public void SetCacheSize(string catecory, int newSize)
	{
		spritesCacheControllerDictionary[catecory].CacheSize = newSize;
	}

	void Awake()
	{
		Instance = this;
		spritesCacheControllerDictionary = new Dictionary<string, SpritesCacheController>();

		// A size of -1 never evicts, since eviction and promotion only run for sizes above zero;
		// the temporary cache holds up to 60 sprites.
		spritesCacheControllerDictionary.Add(PERMANENT_CATEGORY, new SpritesCacheController(-1));
		spritesCacheControllerDictionary.Add(TEMPORARY_CATEGORY, new SpritesCacheController(60));
	}

    public class SpritesCacheController
    {
		private int SPRITES_CACHE_SIZE;
		/// <summary>
		/// Empty means no download is running; RequestImage checks this to choose between starting
		/// now and queuing.
		/// </summary>
		private string currentUrl = string.Empty;
		private Dictionary<string, Sprite> cachedSpritesById;
		private Queue<string> lruSpriteIds;
		private List<UrlRequest> urlsQueue;

        public SpritesCacheController(int cacheSize)
        {
			SPRITES_CACHE_SIZE = cacheSize;
			cachedSpritesById = new Dictionary<string, Sprite>();
			lruSpriteIds = new Queue<string>();
			RequestQueue = new Dictionary<string, List<RequestData>>();
        }

		public int CacheSize
		{
			get { return SPRITES_CACHE_SIZE; }
			set { SPRITES_CACHE_SIZE = value; }
		}

		public void ClearCache()
		{
			lruSpriteIds.Clear();
			cachedSpritesById.Clear();
			RequestQueue.Clear(); 
        }

		public Sprite GetSpriteFromCache(string spriteId, Action<Sprite, string> OnReceivedCallback, Action<string> OnFailedCallback)
		{
			if (SpriteIsCached(spriteId))
			{
				// On a hit the success callback runs synchronously, before the sprite is returned.
				if (SPRITES_CACHE_SIZE > 0)
				{
					PromoteCachedSpriteToLastUsed(spriteId);
				}

				Sprite receivedSprite = cachedSpritesById[spriteId];
				OnReceivedCallback(receivedSprite, spriteId);
				return receivedSprite;
			}
			else
			{
				RequestData newRequest = new RequestData();
				newRequest.OnReceivedCallback = OnReceivedCallback;
				newRequest.OnFailedCallback = OnFailedCallback;

				// Only the first caller for an id starts a download; later callers for that id
				// join its list and get the same result.
				if (RequestQueue.ContainsKey(spriteId))
				{
					RequestQueue[spriteId].Add(newRequest);
                }
                else
                {
					List<RequestData> newList = new List<RequestData>();
					newList.Add(newRequest);
					RequestQueue.Add(spriteId, newList);

					RequestImage(spriteId, (Texture2D receivedTexture, string requestedUrl) =>
					{
						// A null texture, or one no larger than 8 by 8 pixels, counts as a
						// failure.
						if (receivedTexture == null || (receivedTexture != null && receivedTexture.width <= 8 && receivedTexture.height <= 8))
						{
							OnFailure(requestedUrl);
						}
						else
						{	
							Sprite sprite = Sprite.Create(receivedTexture, new Rect(0, 0, receivedTexture.width, receivedTexture.height), new Vector2(0.5f, 0.5f));
							CacheSprite(requestedUrl, sprite);
							OnSuccess(requestedUrl, sprite);
						}
					},
					(string failedUrl) => 
					{
						OnFailure(failedUrl);
					});

                }
			}

			return null;
		}

		public bool SpriteIsCached(string spriteId)
		{
			return cachedSpritesById.ContainsKey(spriteId);
		}

		private Dictionary<string, List<RequestData>> RequestQueue;

		private Action<Texture2D, string> currentCallback;
		private Action<string> currentFailedCallback;

		public void RequestImage(string url, Action<Texture2D, string> callback, Action<string> failedCallback)
		{
			if (urlsQueue == null)
			{
				urlsQueue = new List<UrlRequest>();
			}

			if (currentUrl == string.Empty)
			{
				currentUrl = url;
				currentCallback = callback;
				currentFailedCallback = failedCallback;
				GameManager.Instance.StartCoroutine(StartRequest());
			}
			else
			{
				UrlRequest newRequest = new UrlRequest();

				newRequest.type = UrlRequest.RequestType.Image;
				newRequest.imageUrl = url;
				newRequest.imageCallback = callback;
				newRequest.imageFailedCallback = failedCallback;

				urlsQueue.Add(newRequest);
			}

		}

		/// <summary>
		/// Polls once per frame until done, and the timeout counts summed frame time, so after
		/// about 3 seconds the request is treated as failed. A request that finishes takes the
		/// success path, and the callback then checks the texture.
		/// </summary>
		System.Collections.IEnumerator StartRequest()
		{
			WWW reqLoader = new WWW(currentUrl);
			var timer = 0f;
			var timeOut = 3f;
			bool failed = false;

			while (!reqLoader.isDone)
			{
				if (timer >= timeOut)
				{
					failed = true;
					break;
				}

				timer += Time.deltaTime;

				yield return new WaitForEndOfFrame();
			}

			if (!failed)
			{
				Texture2D resultTexture = reqLoader.textureNonReadable;
				currentCallback(resultTexture, currentUrl);

				// Clearing the current request first lets CheckForOthersRequest start the next
				// queued URL straight away instead of queuing it again.
				ResetLastRequest();
				CheckForOthersRequest();
			}
			else
			{
				currentFailedCallback(currentUrl);
				ResetLastRequest();
				CheckForOthersRequest();
			}
		}

		private void ResetLastRequest()
		{
			currentUrl = string.Empty;
			currentCallback = null;
			currentFailedCallback = null;
		}

		private void CheckForOthersRequest()
		{
			if (urlsQueue.Count > 0)
			{
				UrlRequest nextRequest = urlsQueue[0];
				urlsQueue.RemoveAt(0);

				if (nextRequest.type == UrlRequest.RequestType.Image)
				{
					RequestImage(nextRequest.imageUrl, nextRequest.imageCallback, nextRequest.imageFailedCallback);
				}
			}
		}

		private void OnSuccess(string requestedUrl, Sprite sprite)
		{
			if (RequestQueue.ContainsKey(requestedUrl))
			{
				List<RequestData> requestsList = RequestQueue[requestedUrl];

				for (int increment = 0, count = requestsList.Count; increment < count; increment++)
				{
					requestsList[increment].OnReceivedCallback(sprite, requestedUrl);
				}

				// Removing the entry after answering means a later request for the same id starts
				// a fresh download.
				RequestQueue.Remove(requestedUrl);
			}
		}

		private void OnFailure(string requestedUrl)
		{
			if (RequestQueue.ContainsKey(requestedUrl))
			{
				List<RequestData> requestsList = RequestQueue[requestedUrl];

				for (int increment = 0, count = requestsList.Count; increment < count; increment++)
				{
					requestsList[increment].OnFailedCallback(requestedUrl);
				}

				RequestQueue.Remove(requestedUrl);
			}
        }

		private void CacheSprite(string spriteId, Sprite sprite)
		{
			if (SpriteIsCached(spriteId))
			{
				return;
			}

			// When the cache is full, the front of the queue, the least recently used id, is
			// dropped and its texture and sprite are destroyed. For example, with size 60 and 60
			// cached, adding a 61st removes the oldest first.
			if (cachedSpritesById.Count >= SPRITES_CACHE_SIZE && SPRITES_CACHE_SIZE > 0)
			{
				string toRemoveId = lruSpriteIds.Dequeue();
				Sprite toDestroySprite = null;
				if (cachedSpritesById.ContainsKey(toRemoveId))
				{
					toDestroySprite = cachedSpritesById[toRemoveId];
					cachedSpritesById.Remove(toRemoveId);
				}
				if (toDestroySprite != null)
				{
					UnityEngine.Object.DestroyImmediate(toDestroySprite.texture, true);
					UnityEngine.Object.DestroyImmediate(toDestroySprite, true);
					toDestroySprite = null;
				}
			}

			cachedSpritesById.Add(spriteId, sprite);
			lruSpriteIds.Enqueue(spriteId);
        }

		private void PromoteCachedSpriteToLastUsed(string spriteId)
		{
			// Moves the id to the back by shifting later ids forward one place and rebuilding the
			// queue. For example, [a, b, c] with a promoted becomes [b, c, a].
			string[] lruSpriteIdsArray = lruSpriteIds.ToArray();
			int spriteIndex = Array.IndexOf(lruSpriteIdsArray, spriteId);

			int lastIndex = lruSpriteIdsArray.Length - 1;
			if (spriteIndex >= 0 && lastIndex > 0)
			{
				int index = spriteIndex;
				for (; index < lastIndex; index++)
				{
					lruSpriteIdsArray[index] = lruSpriteIdsArray[index + 1];
				}

				lruSpriteIdsArray[index] = spriteId;
			}

			lruSpriteIds = new Queue<string>(lruSpriteIdsArray);
		}
    }
}
