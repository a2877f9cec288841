/*
 * Holds one promoted game read from XML: its id, name, two store links, three icon URLs and an
 * availability state. DeserializeXML copies each known child element into a field. IconUrl picks
 * one of the three icon URLs by the resolution suffix kept in GameParams.
 */
using System.Xml;

public class GamePromotionData : IXMLDeserializable
{
    /// <summary>
    /// Values for State, since the state element is parsed as a plain int.
    /// </summary>
    public const int STATE_UNAVAILABLE = 0;
    public const int STATE_AVAILABLE = 1;
    public const int STATE_COMING_SOON = 2;

    private int _state;

    private string _id = string.Empty;
    private string _name = string.Empty;
    private string _appleStoreUrl = string.Empty;
    private string _googleStoreUrl = string.Empty;
    private string _iconUrlx1 = string.Empty;
    private string _iconUrlx2 = string.Empty;
    private string _iconUrlx4 = string.Empty;

    public GamePromotionData()
    {
    }

    public GamePromotionData(XmlNode data)
    {
        DeserializeXML(data);
    }

    public string IconUrl
    {
        get
        {
            // Picks by suffix: an empty suffix gives picSmall, "@2x" gives picMed and "@4x" gives
            // picBig. Any other suffix falls back to picMed.
            switch (GameParams.Instance.resolutionSuffix)
            {
                case "":
                    return _iconUrlx1;

                case "@2x":
                    return _iconUrlx2;

                case "@4x":
                    return _iconUrlx4;

                default:
                    return _iconUrlx2;
            }
        }
    }

    public int State
    {
        get { return _state; }
    }

    public string AppleStoreUrl
    {
        get { return _appleStoreUrl; }
    }

    public string GoogleStoreUrl
    {
        get { return _googleStoreUrl; }
    }

    public string Id
    {
        get { return _id; }
    }

    public string Name
    {
        get { return _name; }
    }
    
    public void DeserializeXML(XmlNode data)
    {
        // Each field is overwritten only when its element exists. A missing element keeps the
        // previous value, which is an empty string on a new object.
        if(data == null)
            return;

        XmlNode node = data.SelectSingleNode("./gameId");
        if (node != null)
            _id = data.SelectSingleNode("./gameId").InnerText;

        node = data.SelectSingleNode("./gameName");
        if (node != null)
            _name = data.SelectSingleNode("./gameName").InnerText;

        node = data.SelectSingleNode("./iosUrl");
        if (node != null)
            _appleStoreUrl = data.SelectSingleNode("./iosUrl").InnerText;

        node = data.SelectSingleNode("./googleUrl");
        if (node != null)
            _googleStoreUrl = data.SelectSingleNode("./googleUrl").InnerText;

        node = data.SelectSingleNode("./picSmall");
        if (node != null)
            _iconUrlx1 = data.SelectSingleNode("./picSmall").InnerText;

        node = data.SelectSingleNode("./picMed");
        if (node != null)
            _iconUrlx2 = data.SelectSingleNode("./picMed").InnerText;

        node = data.SelectSingleNode("./picBig");
        if (node != null)
            _iconUrlx4 = data.SelectSingleNode("./picBig").InnerText;

        node = data.SelectSingleNode("./state");
        // TryParse writes 0 when the text is not a number, so "abc" leaves State at
        // STATE_UNAVAILABLE. A missing state element keeps the earlier value.
        if (node != null)
            int.TryParse(data.SelectSingleNode("./state").InnerText, out _state);

    }
}
