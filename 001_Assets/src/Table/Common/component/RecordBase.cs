/*
 * Internal record contract: an integer key, a prefix name, XML save and load by tag, a reset, and
 * key persistence.
 */
using System.Xml;

internal interface RecordBase
{
    int Key { get; set; }
    string PrefixName { get; }
    
    void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iTag);
    void RefreshKey();
    void Load(XmlNode kRootElement, int iTag);
    void Reset();

    void KeySave();
    void KeyLoad();
}
