/*
 * Pairs a tag name with its KSElm element.
 */
namespace AVG
{
public class TagTransCache
{
    public string TagName;
    public KSElm TagElm;
}
}
