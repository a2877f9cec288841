/*
 * Decodes downloaded picture bytes later instead of at once. CreateTextureUnwrapper wraps a WWW's
 * bytes and queues them, and Update decodes at most one queued item per frame. A coroutine
 * yielding WaitForUnwrapCompletion resumes once its own item's Texture is ready. One manager lives
 * on a persistent object that is made on the first request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
	Reads downloaded pictures into textures, one a frame, so that many pictures arriving together do not stall a frame
*/
public class TextureLoadManager : MonoBehaviour
{
	public class TextureUnwrapper
	{
		private byte[] _bytes;
		private Texture2D _texture = null;
		private bool _isDone = false;

		public TextureUnwrapper(WWW www)
		{
			_bytes = www.bytes;
		}

		public Texture2D Texture
		{
			get { return _texture; }
		}

		public void Unwrap()
		{
			// The 2x2 size is only a starting size, because LoadImage resizes the texture to the
			// image's own dimensions.
			_texture = new Texture2D(2, 2);
			_texture.LoadImage(_bytes);
			// The bytes are released once decoded, so the unwrapper no longer holds the raw
			// download.
			_bytes = null;
			_isDone = true;
		}

		public IEnumerator WaitForUnwrapCompletion()
		{
			while (!_isDone)
			{
				yield return null;
			}
		}
	}

	private static TextureLoadManager _instance = null;

	private Queue<TextureUnwrapper> _queue = new Queue<TextureUnwrapper>();

	public static TextureLoadManager FindTextureLoadManager()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("_TextureLoadManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<TextureLoadManager>();
		}
		return _instance;
	}

	public TextureUnwrapper CreateTextureUnwrapper(WWW www)
	{
		TextureUnwrapper unwrapper = new TextureUnwrapper(www);
		_queue.Enqueue(unwrapper);
		return unwrapper;
	}

	private void Update()
	{
		if (_queue.Count > 0)
		{
			_queue.Dequeue().Unwrap();
		}
	}

	private void OnDestroy()
	{
		_queue.Clear();
		// The static reference is cleared only when it points at this object, so the next
		// FindTextureLoadManager builds a new manager.
		if (_instance == this) _instance = null;
	}
}
