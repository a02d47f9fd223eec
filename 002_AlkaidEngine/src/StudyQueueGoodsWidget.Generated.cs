/*
 * Caches the research-queue goods tile's icon, its name, introduction, time-addition and price
 * texts, and its buy button by hierarchy path. Buy clicks go to OnClickBuyBtn in the other part of
 * the class. That part writes to these fields during Init, so binding has to come first.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// StudyQueueGoodsWidget 脚本组件绑定代码生成的部分类。
/// </summary>
public partial class StudyQueueGoodsWidget : UIWidget
{
    // m_imgGoodsIcon
    private Image _imgGoodsIcon;
    // imgTextBg/m_textName
    private TextMeshProUGUI _textName;
    // imgTextBg/m_textIntroduce
    private TextMeshProUGUI _textIntroduce;
    // GoodsEffect/m_textTimeAddition
    private TextMeshProUGUI _textTimeAddition;
    // BuyButton/m_btnBuy
    private Button _btnBuy;
    // BuyButton/m_textPrice
    private TextMeshProUGUI _textPrice;

    public override void BindScriptComponent()
    {
        this._imgGoodsIcon = base.FindChildComponent<UnityEngine.UI.Image>("m_imgGoodsIcon");
        this._textName = base.FindChildComponent<TMPro.TextMeshProUGUI>("imgTextBg/m_textName");
        this._textIntroduce = base.FindChildComponent<TMPro.TextMeshProUGUI>("imgTextBg/m_textIntroduce");
        this._textTimeAddition = base.FindChildComponent<TMPro.TextMeshProUGUI>("GoodsEffect/m_textTimeAddition");
        this._btnBuy = base.FindChildComponent<UnityEngine.UI.Button>("BuyButton/m_btnBuy");
        this._textPrice = base.FindChildComponent<TMPro.TextMeshProUGUI>("BuyButton/m_textPrice");
        // Adding the listener here ties each buy click to the shop entry that Init stores.
        this._btnBuy.onClick.AddListener(this.OnClickBuyBtn);
    }
}
