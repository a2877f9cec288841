/*
 * Loads a remote image into this object's UITexture, sizes the widget, and restores a shared
 * default texture when the URL is cleared. The default is one static field, taken from the
 * material of the first instance to wake with a UITexture, so every AvatarView reverts to that
 * same texture. Each download keeps the URL it started for and is applied only if imageURL still
 * holds it, after which onLoaded fires.
 */
using System;
using System.Collections;

public class AvatarView : UnityEngine.MonoBehaviour
{
	public delegate void OnLoadedDelegate();
	public event OnLoadedDelegate onLoaded;

	private static UnityEngine.Texture _defaultTexture = null;
	private UITexture _userAvatar = null;
	private string _imageURL = string.Empty;
	public UnityEngine.Vector2 defaultSize = new UnityEngine.Vector2(50f, 50f);

	private void Awake()
	{
		_userAvatar = gameObject.GetComponent<UITexture>();

		if (_userAvatar != null && _defaultTexture == null)
		{
			_defaultTexture = _userAvatar.material.mainTexture;
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		_userAvatar = null;
	}

	public string imageURL
	{
		get { return _imageURL; }
		
		set
		{
			if (_imageURL == value)
			{
				return;
			}

			_imageURL = value;

			if (string.IsNullOrEmpty(_imageURL))
			{
				// With no UITexture or no captured default, clearing the URL changes nothing and
				// onLoaded is not raised.
				if (_userAvatar != null && _defaultTexture != null)
				{
					_userAvatar.material.mainTexture = _defaultTexture;

					if (onLoaded != null)
					{
						onLoaded();
					}
				}
			}
			else
			{
				// skip gif images
				string[] ext = _imageURL.Split(new Char[] {'.'});
				if (ext[ext.Length - 1] == "gif")
				{
					return;
				}

				StartCoroutine( LoadImage(_imageURL) );
			}
		}
	}

	private IEnumerator LoadImage(string url)
	{
		if (!String.IsNullOrEmpty(url) && (_userAvatar != null))
		{
			UnityEngine.WWW loadingImage = null;

			try
			{
				loadingImage = new UnityEngine.WWW(url);
			}
			catch(Exception err)
			{
				throw(err);
			}

			if (loadingImage != null)
			{
				yield return loadingImage;

				if (loadingImage.error == null && url == _imageURL)
				{
					TextureLoadManager manager = TextureLoadManager.FindTextureLoadManager();
					TextureLoadManager.TextureUnwrapper unwrapper = manager.CreateTextureUnwrapper(loadingImage);
					yield return StartCoroutine( unwrapper.WaitForUnwrapCompletion() );					

					// Images 10 pixels or smaller on either side are discarded without raising
					// onLoaded.
					if (unwrapper.Texture.width > 10 && unwrapper.Texture.height > 10)
					{
						_userAvatar.material.mainTexture = unwrapper.Texture;

						// A positive defaultSize fixes the widget size, 50 by 50 unless set in the
						// inspector; if either component is zero or negative, the texture's pixel
						// size is used instead.
						if (defaultSize.x > 0 && defaultSize.y > 0)
						{
							_userAvatar.transform.localScale = new UnityEngine.Vector3(defaultSize.x, defaultSize.y);
						}
						else
						{
							_userAvatar.transform.localScale = new UnityEngine.Vector3(unwrapper.Texture.width, unwrapper.Texture.height);
						}

						NGUITools.SetActive(gameObject, false);
						NGUITools.SetActive(gameObject, true);
	
						if (onLoaded != null)
						{
							onLoaded();
						}
					}
				}

				loadingImage.Dispose();
				loadingImage = null;
			}
		}

		yield return 0;
	}
}
