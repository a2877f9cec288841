/*
 * Shows a remote image as the main texture of this object's renderer material, and falls back to a
 * bundled default avatar when the URL is empty. Setting imageURL either applies the default at
 * once or starts the LoadImage coroutine. The coroutine compares the URL it started with against
 * the current field, so a slower, superseded download never overwrites a newer image. onLoaded
 * fires after either texture is applied.
 */
using System;
using System.Collections;

public class Avatar : UnityEngine.MonoBehaviour
{
	public delegate void OnLoadedDelegate();
	public event OnLoadedDelegate onLoaded;

	private string _imageURL = string.Empty;
	
	/// <summary>
	/// Stopping coroutines keeps a pending download from touching the renderer after this object is
	/// gone.
	/// </summary>
	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	public string imageURL
	{
		get
		{ return _imageURL; }

		set
		{
			if (_imageURL == value)
			{
				return;
			}

			_imageURL = value;

			if (string.IsNullOrEmpty(_imageURL))
			{
				string resSuffix = GameParams.Instance.resolutionSuffix;

				UnityEngine.Texture2D defaultTexture = (UnityEngine.Texture2D)UnityEngine.Resources.Load(
					"Textures/default-avatar" + resSuffix, typeof(UnityEngine.Texture2D));

				if (defaultTexture != null)
				{
					gameObject.renderer.material.mainTexture = defaultTexture;
					gameObject.renderer.material.mainTextureScale = new UnityEngine.Vector2(1f, 1f);
				}

				if (onLoaded != null)
				{
					onLoaded();
				}
			}
			else
			{
				// Only the text after the last dot is compared, and exactly, so a URL ending in
				// lowercase gif is ignored and the current texture stays.
				string[] ext = _imageURL.Split(new Char[] {'.'});
				if (ext.Length > 0)
				{
					if (ext[ext.Length - 1] != "gif")
					{
						StartCoroutine( LoadImage() );
					}
				}
			}
		}
	}

	private IEnumerator LoadImage()
	{
		if (!String.IsNullOrEmpty(_imageURL))
		{
			string url = _imageURL;
			UnityEngine.WWW loadingImage = null;

			try
			{
				loadingImage = new UnityEngine.WWW(_imageURL);
			}
			catch(Exception err)
			{
				throw(err);
			}

			if (loadingImage != null)
			{
				yield return loadingImage;

				// url was captured before the download; if imageURL changed meanwhile, this result
				// is dropped.
				if (loadingImage.error == null && url == _imageURL)
				{
					TextureLoadManager manager = TextureLoadManager.FindTextureLoadManager();
					TextureLoadManager.TextureUnwrapper unwrapper = manager.CreateTextureUnwrapper(loadingImage);
					yield return StartCoroutine( unwrapper.WaitForUnwrapCompletion() );

					if (unwrapper.Texture.width > 10 && unwrapper.Texture.height > 10)
					{
						gameObject.renderer.material.mainTexture = unwrapper.Texture;

						int w = gameObject.renderer.material.mainTexture.width;
						int h = gameObject.renderer.material.mainTexture.height;

						// Scales the longer axis so that only a square part of the texture shows:
						// a 200x100 image gets (0.5, 1), a 100x200 image gets (1, 0.5), and a
						// square one gets (1, 1).
						float minSide = UnityEngine.Mathf.Min(w, h);

						if (h == minSide) 
						{
							gameObject.renderer.material.mainTextureScale = new UnityEngine.Vector2(minSide/w, 1f);
						} 
						else 
						{
							gameObject.renderer.material.mainTextureScale = new UnityEngine.Vector2(1f, minSide/h);
						}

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
