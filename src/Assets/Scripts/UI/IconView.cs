/*
 * Downloads an image into this object's UITexture, resizes the widget to the image's pixel size,
 * then raises onLoadComplete with itself. Clearing ImageURL sets the material texture to null
 * instead.
 */
using System.Collections;

public class IconView : UnityEngine.MonoBehaviour
{
    public delegate void OnLoadCompleteDelegate(IconView icon);
    public event OnLoadCompleteDelegate onLoadComplete;

    private UITexture _iconTex = null;
    private string _imageURL = string.Empty;

	private void Awake()
	{
		_iconTex = gameObject.GetComponent<UITexture>();
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		_iconTex = null;		
	}

	public string ImageURL
	{
		get { return _imageURL; }
		set
		{
			// Assigning the same URL again starts no new download.
			if (_imageURL != value)
			{
				_imageURL = value;

				if (string.IsNullOrEmpty(_imageURL))
				{
					if (_iconTex != null)
					{
						_iconTex.material.mainTexture = null;
					}
				}
				else
				{
					StartCoroutine(LoadImage(_imageURL));
				}
			}
		}
	}
	
	private IEnumerator LoadImage(string url)
	{
		if (!string.IsNullOrEmpty(url) && (_iconTex != null))
		{
			UnityEngine.WWW loadingImage = null;
			
			try
			{
				loadingImage = new UnityEngine.WWW(url);
			}
			catch(System.Exception genErr)
			{
				throw(genErr);
			}
			
			if (loadingImage != null)
			{
				yield return loadingImage;

				// A result is applied only if ImageURL still equals the URL this coroutine started
				// with, so an older request that finishes late is dropped.
				if (loadingImage.error == null && url == _imageURL)
				{
					TextureLoadManager manager = TextureLoadManager.FindTextureLoadManager();
					TextureLoadManager.TextureUnwrapper unwrapper = manager.CreateTextureUnwrapper(loadingImage);
					yield return StartCoroutine(unwrapper.WaitForUnwrapCompletion());
					_iconTex.material.mainTexture = unwrapper.Texture;
					
					// Scaling by the texture's width and height, for example 64 by 32, draws the
					// icon at one UI unit per texture pixel.
					_iconTex.transform.localScale = new UnityEngine.Vector3(unwrapper.Texture.width, unwrapper.Texture.height);

                    if (onLoadComplete != null)
                    {
                        onLoadComplete(this);
                    }
				}

				loadingImage.Dispose();
				loadingImage = null;
			}
		}
		yield return 0;
	}
}
