using System.Collections.Generic;

/// <summary>
/// Chat data.
/// Handles all chat messages within a room. The room could be  a poker room,
/// the lobby (for private conversations between users) or the
/// lounge.
/// </summary>
public class ChatData : IDestroyable
{
	// Constants
	private const int MAX_LENGTH = 50;

	// Variables
	private int _roomId;
	private IList<ChatMessage> _messages = new List<ChatMessage>();
	
	// Properties
	public IList<ChatMessage> Messages
	{
		get { return this._messages; }
	}

	public int RoomId
	{
		get { return this._roomId; }
	}

	// Constructor
	public ChatData(int roomId)
	{
		this._roomId = roomId;
	}

	// Methods
	public void AddMessage(ChatMessage message)
	{
		// Add message
		this._messages.Add(message);

		// Remove oldest one
		if (this._messages.Count > MAX_LENGTH)
		{
			// Keeps at most MAX_LENGTH messages; the list is oldest first, so index 0 is the one
			// dropped.
			this._messages.RemoveAt(0);
		}
	}

	#region IDestroyable implementation

	public void Destroy()
	{
		// After Destroy, Messages returns null and AddMessage must not be called.
		this._messages = null;
	}

	#endregion IDestroyable implementation
}
