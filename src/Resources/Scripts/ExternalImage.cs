/*
 * Loads a picture from a URL and shows it on a target object. Setting imageURL to a new non-empty
 * value starts the LoadImage coroutine. The coroutine waits for the download and hands the
 * response to TextureLoadManager for unwrapping. It then puts the texture on the target's
 * UITexture, or on its renderer material if there is none, and finally raises onLoaded.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExternalImage : MonoBehaviour
{
    public delegate void OnLoadedDelegate();

    public GameObject imageTex;

    private string _imageURL = string.Empty;
    public string imageURL
    {
        get { return _imageURL; }
        set
        {
            // Assigning the same URL again does nothing, so an image that is already loading or
            // loaded is not fetched a second time.
            if (_imageURL == value)
                return;

            _imageURL = value;
            if (!string.IsNullOrEmpty(_imageURL))
            {
            	// The text after the last dot must not be exactly "gif", and the check is
            	// case-sensitive; a URL with no dot stays one whole segment, so it loads unless it
            	// is just "gif".
            	string[] strArray = _imageURL.Split ('.');
            	if (strArray.Length > 0 && strArray[strArray.Length-1] != "gif")
                	StartCoroutine(LoadImage());
            }
        }
    }

    public event OnLoadedDelegate onLoaded;

    private IEnumerator LoadImage()
    {
        if (!string.IsNullOrEmpty(_imageURL))
        {
            WWW loadingImage = null;
            try
            {
                loadingImage = new WWW(_imageURL);
            }
            catch (Exception err)
            {
                throw err;
            }
            

            if (loadingImage != null)
            {
                yield return loadingImage;

                // A failed download is only logged: no texture is assigned and onLoaded is not
                // raised.
                if (loadingImage.error == null)
                {
                    TextureLoadManager textureLoad = TextureLoadManager.FindTextureLoadManager();
                    TextureLoadManager.TextureUnwrapper textureUnwrapper = textureLoad.CreateTextureUnwrapper(loadingImage);
                    yield return StartCoroutine(textureUnwrapper.WaitForUnwrapCompletion());

                    if (imageTex != null)
                    {
                        UITexture tex = imageTex.GetComponent<UITexture>();
                        if (tex != null)
                            tex.mainTexture = textureUnwrapper.Texture;
                        else
                            imageTex.renderer.material.mainTexture = textureUnwrapper.Texture;
                    }
                    if (onLoaded != null)
                        onLoaded();
                }
                else
                {
                    Debug.Log("ExternalImage:: loadingImage.error = " + loadingImage.error + "\n" + _imageURL);
                }
                loadingImage.Dispose();
				loadingImage = null;
            }
            else
            {
                Debug.Log("ExternalImage:: loadingImage is NULL! url=" + _imageURL);
            }
        }
        yield return 0;
    }
}
