/*
 * Describes one URL request: an image URL with success and failure callbacks, or product details.
 */
using UnityEngine;

public class UrlRequest
{
	public enum RequestType
	{
		Image,
		UserData,
		Product
	}

	public RequestType type;
	public string imageUrl;
	public System.Action<Texture2D, string> imageCallback;
	public System.Action<string> imageFailedCallback;
	public string productType;
	public int productQuantity;
	public string productId;
	public bool updatePlayerData;
}
