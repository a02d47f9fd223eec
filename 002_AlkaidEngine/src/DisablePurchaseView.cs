/*
 * Empty top-layer view that DiamondGoodsWidget opens just before a purchase begins.
 */
using AlkaidEngine;

[View(UILayer.Top, "UP_DisablePurchaseView", false, 10)]
public class DisablePurchaseView : UIView
{
    public DisablePurchaseView()
    {

    }
}
