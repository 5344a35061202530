/*
 * Plain holder for share content: display type, text, images and link.
 */
using DrariRo;



public class ShareData
{
    public ShareShowType type;
    public string title;
    public string text;
    public string localImagePath;
    public string urlImagePath;
    public string shareUrl;
}
