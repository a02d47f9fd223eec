/*
 * Binds the short-money goods tile's child UI by hierarchy path and wires its input.
 * BindScriptComponent caches the icon, the value, price and count texts and the two button faces,
 * and hooks the click button to OnClickBtn. RegisterEvent sends item-add events, with item id and
 * count, to OnGoodsAdd in the other part of the class. Both parts share these cached fields, so
 * binding must run before any refresh.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ShortMoneyGoodsWidget 脚本组件绑定代码生成的部分类。
/// </summary>
public partial class ShortMoneyGoodsWidget : UIWidget
{
	// m_imgGoodsIcon
	private Image _imgGoodsIcon;
	// GoodsQuantity/m_textValue
	private TextMeshProUGUI _textValue;
	// m_btnClick
	private Button _btnClick;
	// m_btnClick/btnUse
	private GameObject _useBtn;
	// m_btnClick/btnUse/m_textUse
	private TextMeshProUGUI _textUse;
	// m_btnClick/btnBuy
	private GameObject _buyBtn;
	// m_btnClick/btnBuy/m_textPrice 
	private TextMeshProUGUI _textPrice;
	// m_textNumber
	private TextMeshProUGUI _textNumber;

	public override void BindScriptComponent()
	{
		this._imgGoodsIcon = base.FindChildComponent<UnityEngine.UI.Image>("m_imgGoodsIcon");
		this._textValue = base.FindChildComponent<TMPro.TextMeshProUGUI>("GoodsQuantity/m_textValue");
		this._btnClick = base.FindChildComponent<UnityEngine.UI.Button>("m_btnClick");
		// Transform.Find returns null for a missing path, so reading gameObject here throws if the
		// prefab lacks this child.
		this._useBtn = this.rectTransform.Find("m_btnClick/btnUse").gameObject;
		this._textUse = base.FindChildComponent<TMPro.TextMeshProUGUI>("m_btnClick/btnUse/m_textUse");
		this._buyBtn = this.rectTransform.Find("m_btnClick/btnBuy").gameObject;
		this._textPrice = base.FindChildComponent<TMPro.TextMeshProUGUI>("m_btnClick/btnBuy/m_textPrice ");
		this._textNumber = base.FindChildComponent<TMPro.TextMeshProUGUI>("m_textNumber");
		this._btnClick.onClick.AddListener(this.OnClickBtn);
	}

	public override void RegisterEvent()
	{
		base.AddUIEvent<int, int>(ItemEvent.OnItemAdd, this.OnGoodsAdd);
	}
}
