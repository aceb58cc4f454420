/// <summary>
/// The coupon server's reply to coupon_check: the gems that the code gives.
/// </summary>
public class CouponData
{
	public int gems;
}
