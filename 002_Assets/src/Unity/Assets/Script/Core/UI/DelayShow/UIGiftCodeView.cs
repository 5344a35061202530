/// <summary>
/// 兑换码页面 (网页, 地址由版本信息下发)
/// </summary>
public class UIGiftCodeView : UINoticeView
{
	protected override void Awake()
	{
		base.Awake();
		this.NoticeUrl = Request.GiftCodeUrl;
	}
}
