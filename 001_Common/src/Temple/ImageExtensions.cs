using UnityEngine;
using UnityEngine.UI;

namespace Temple
{
	public static class ImageExtensions
	{
		/// <summary>
		/// Shows the sprite at its own size.
		/// </summary>
		public static void SetNativeSprite(this Image image, Sprite sprite)
		{
			image.sprite = sprite;
			image.SetNativeSize();
		}

		/// <summary>
		/// Shows the texture at its own size.
		/// </summary>
		public static void SetNativeTexture(this RawImage image, Texture2D texture)
		{
			image.texture = texture;
			image.SetNativeSize();
		}
	}
}
