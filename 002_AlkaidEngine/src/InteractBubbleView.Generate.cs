//this file is generate by script
using Cysharp.Threading.Tasks;
using AlkaidEngine;
using AlkaidEngine.Utility;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[View(UILayer.Normal, "UP_InteractBubbleView")]
public partial class InteractBubbleView : UIView
{
	/// <summary>
	/// Root of the speech bubble; its RectTransform is repositioned every frame by OnUpdate.
	/// </summary>
	private GameObject _goBubbleRoot;	// path:m_goBubbleRoot
	private TextMeshProUGUI _textContent;	// path:m_goBubbleRoot/m_textContent
	private Image _imgHeadIcon;	// path:m_goBubbleRoot/m_imgHeadIcon
	private TextMeshProUGUI _textName;	// path:m_goBubbleRoot/m_imgHeadIcon/_imgNameBg/m_textName
	/// <summary>
	/// Three fixed reply buttons with their labels, matching SelectItem slots 0 to 2.
	/// </summary>
	private Button _btnSelect0;	// path:m_btnSelect0
	private TextMeshProUGUI _textSelect0;	// path:m_btnSelect0/m_textSelect0
	private Button _btnSelect1;	// path:m_btnSelect1
	private TextMeshProUGUI _textSelect1;	// path:m_btnSelect1/m_textSelect1
	private Button _btnSelect2;	// path:m_btnSelect2
	private TextMeshProUGUI _textSelect2;	// path:m_btnSelect2/m_textSelect2

	/// <summary>
	/// Each lookup uses a fixed hierarchy path, so renaming a child breaks binding. Button n is
	/// wired to a handler that passes choice index n to RefreshNextDialogue.
	/// </summary>
	public override void BindScriptComponent()
	{
		_goBubbleRoot = FindChild("m_goBubbleRoot").gameObject;
		_textContent = FindChildComponent<TextMeshProUGUI>("m_goBubbleRoot/m_textContent");
		_imgHeadIcon = FindChildComponent<Image>("m_goBubbleRoot/m_imgHeadIcon");
		_textName = FindChildComponent<TextMeshProUGUI>("m_goBubbleRoot/m_imgHeadIcon/_imgNameBg/m_textName");
		_btnSelect0 = FindChildComponent<Button>("m_btnSelect0");
		_textSelect0 = FindChildComponent<TextMeshProUGUI>("m_btnSelect0/m_textSelect0");
		_btnSelect1 = FindChildComponent<Button>("m_btnSelect1");
		_textSelect1 = FindChildComponent<TextMeshProUGUI>("m_btnSelect1/m_textSelect1");
		_btnSelect2 = FindChildComponent<Button>("m_btnSelect2");
		_textSelect2 = FindChildComponent<TextMeshProUGUI>("m_btnSelect2/m_textSelect2");
		_btnSelect0.onClick.AddListener(OnClick_btnSelect0Btn);
		_btnSelect1.onClick.AddListener(OnClick_btnSelect1Btn);
		_btnSelect2.onClick.AddListener(OnClick_btnSelect2Btn);
	}
}
