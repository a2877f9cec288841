/*
 * Holds one chat entry whose text, sender name, type (one of the three constants below) and
 * creation time are fixed by the constructor and exposed read-only.
 */
using UnityEngine;

/// <summary>
/// Chat message data.
/// </summary>
public class ChatMessage : IDestroyable
{
	// Constants
	public const int MESSAGE_TYPE_ADMIN = 0;
	public const int MESSAGE_TYPE_DEALER = 1;
	public const int MESSAGE_TYPE_PLAYER = 2;

	// Variables
	private string _message;
	private string _senderName;
	private int _type;
	private float _time;

	// Constructor
	public ChatMessage(string message, string senderName, int type)
	{
		this._message = message;
		this._senderName = senderName;
		this._type = type;
        // Unity's frame start time in seconds, so messages made during one frame share the same
        // Time value.
        this._time = UnityEngine.Time.time;
	}

	// Properties
	public float Time
	{
		get { return this._time; }
	}
	public string Message
	{
		get { return this._message; }
	}
	public string SenderName
	{
		get { return this._senderName; }
	}
	public int Type
	{
		get { return this._type; }
	}

	#region IDestroyable implementation

	public void Destroy()
	{
	}

	#endregion IDestroyable implementation
}
