/*
 * Plain structs that bundle references to the UI parts of one list row or widget, such as images,
 * texts, buttons and root objects, so view code can fill them through one value. Copies of a
 * struct still point to the same Unity objects. WarningMsgDescriptor groups a zone, a patient, a
 * SpawnHandle and a widget together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal struct IlllnessCatalogue
{
    public Transform GridContent;
    public Image ImgBackground;
    public Image ImgDiseaseTypeIcon;
    public TextMeshProUGUI TextDepartmentType;
    public Image ImgPatientIcon;
    public TextMeshProUGUI TextCureCount;
}

internal struct MainMissionItem
{
    public GameObject _availableNode;
    public Image _imgBackground;
    public Image _imgRewardBackground;
    public Image _imgIcon;
    public TextMeshProUGUI _textCount;
    public TextMeshProUGUI _textMissionContent;
    public TextMeshProUGUI _textProgress;
    public Button _btnGo;
    public Button _btnClaim;
}

internal struct newClinicItem
{
    public Image imgClinicIcon;
    public Image imgClinicNew;
    public GameObject clinicItem;
}

internal struct newPatientItem
{
    public Image imgPatientIcon;
    public Image imgPatientNew;
    public GameObject patientItem;
}

internal struct WarningMsgDescriptor
{
    public Zone Zone;
    public Actor Patient;
    public AlkaidEngine.SpawnHandle ResHandle;
    public WarningMsgWidget Widget;
}
