using AlkaidEngine;
using TMPro;
using UnityEngine;

/// <summary>
/// StudyQueueShelfWidget 脚本组件绑定代码生成的部分类。
/// </summary>
public partial class StudyQueueShelfWidget : UIWidget
{
    // ShelfTitle/Image/m_textPurchaseTime
    private TextMeshProUGUI _textPurchaseTime;
}
