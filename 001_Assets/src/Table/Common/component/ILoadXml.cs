/// <summary>
/// Contract with two steps: load data from an XML path, then convert it into a dictionary.
/// </summary>
public interface ILoadXml
{
    void LoadXml(string pathXml);
    void ToDictionary();
}
