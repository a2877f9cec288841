/*
 * Describes one server entry read from XML. DeserializeXML reads the server_id, server_name,
 * server_ip and port child elements of the given node, and a non-numeric id or port makes
 * int.Parse throw. BuddyServerId is never read from XML and stays -1 until it is set.
 */
using System.Xml;
using SmartFoxClientAPI.Util;

public class ServerData : IDestroyable, IXMLDeserializable
{
	private int _port;
	private int _id = -1;
	private string _name = string.Empty;
	private string _ip = string.Empty;
	private int _buddyServerId = -1;

	// Constructor
	public ServerData()
	{
	}

	public ServerData(XmlNode data) : this()
	{
		this.DeserializeXML(data);
	}

	// Properties
	public int Id
	{
		get { return this._id; }
	}
	public string Name
	{
		get { return this._name; }
	}
	public string Ip
	{
		get { return this._ip; }
	}
	public int Port
	{
		get { return this._port; }
	}
	public int BuddyServerId
	{
		get { return this._buddyServerId; }
		set { this._buddyServerId = value; }
	}

	// Methods
	public string SpriteName()
	{
		// Builds the sprite name from the id: id 3 gives "server-3", and before deserialization
		// the name is "server--1".
		return "server-" + this._id;
	}

    #region IXMLDeserializable implementation

    public void DeserializeXML(XmlNode data)
    {
		if (data == null) return;
		
		// Id
		this._id = int.Parse(XmlUtil.GetString(data, "./server_id"));

		// Name
		this._name = XmlUtil.GetString(data, "./server_name");

		// Ip
		this._ip = XmlUtil.GetString(data, "./server_ip");

		// Port
		this._port = int.Parse(XmlUtil.GetString(data, "./port"));
    }

	#endregion IXMLDeserializable implementation

	#region IDestroyable implementation

	public void Destroy()
	{
	}

    #endregion
}
