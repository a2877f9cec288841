/*
 * Holds one friend's id, first name and square picture URL. They are read from the uid, first_name
 * and pic_square children of an XML node, either by the XmlNode constructor or by a later
 * DeserializeXML call.
 */
using System.Xml;
using SmartFoxClientAPI.Util;

public class FriendData : IDestroyable, IXMLDeserializable
{
    private string _userId;
    private string _firstName;
    private string _picSquare;

    //=================================================Properties
    public string FirstName
    {
        get { return _firstName; }
    }

    public string PicSquare
    {
        get { return _picSquare; }
    }

    public string UserId
    {
        get { return _userId; }
    }

    //=================================================Constructor method
    public FriendData()
    {
    }

    public FriendData(XmlNode data)
        : this()
    {
        DeserializeXML(data);
    }

    //=================================================Methods
    public void DeserializeXML(XmlNode data)
    {
        // A null node leaves every field unchanged, so a fresh instance keeps null strings.
        if (data == null)
            return;

        _userId = XmlUtil.GetString(data, "./uid");
        _firstName = XmlUtil.GetString(data, "./first_name");
        _picSquare = XmlUtil.GetString(data, "./pic_square");
    }

    public void Destroy()
    {
    }
}
