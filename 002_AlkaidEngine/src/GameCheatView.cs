/*
 * Debug popup that changes game state directly. Buttons raise the hospital level, grant fixed
 * amounts of gold, diamonds and research points, spawn patients, send cure events and grant any
 * item by ID. BindScriptComponent finds every control by child path and wires each button to its
 * handler. OnRefresh and the level button keep the level label in step with PlayerSystem. The view
 * blocks input while open, and each click acts at once without confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameConfig;
using AlkaidEngine;
using Cysharp.Threading.Tasks;

[AlkaidEngine.View(AlkaidEngine.UILayer.Popup, "UP_GameCheatView", blockInput: true, sortingOrder:10)]
public class GameCheatView : AlkaidEngine.UIView
{
    private Button _btnHospitalLevel;
    private TextMeshProUGUI _textHospitalLevel;

    private Button _btnAddDollar;
    private Button _btnAddDiamond;
    private Button _btnAddResearchPoint;
    private Button _btnClose;
    private GameObject _goPatientSpawn;
    private TMP_InputField _inputPatientID;
    private TMP_InputField _inputPatientICount;
    private Button _btnSpawnPatient;
    private GameObject _goPatientCured;
    private TMP_InputField _inputCuredPatientID;
    private TMP_InputField _inputCuredPatientICount;
    private Button _btnCireddPatient;
    private GameObject _goAddItem;
    private TMP_InputField _inputItemID;
    private TMP_InputField _inputItemCount;
    private Button _btnCAddItem;

    public override void BindScriptComponent()
    {
        _btnHospitalLevel = FindChildComponent<Button>("m_btnHospitalLevel");
        // A path with a slash reaches a nested child, here the label inside the level button.
        _textHospitalLevel = FindChildComponent<TextMeshProUGUI>("m_btnHospitalLevel/m_textHospitalLevel");
        _btnAddDollar = FindChildComponent<Button>("m_btnAddDollar");
        _btnAddDiamond = FindChildComponent<Button>("m_btnAddDiamond");
        _btnAddResearchPoint = FindChildComponent<Button>("m_btnAddResearchPoint");
        _btnClose = FindChildComponent<Button>("m_btnClose");
        _goPatientSpawn = FindChild("m_goPatientSpawn").gameObject;
        _inputPatientID = FindChildComponent<TMP_InputField>("m_goPatientSpawn/m_inputPatientID");
        _inputPatientICount = FindChildComponent<TMP_InputField>("m_goPatientSpawn/m_inputPatientICount");
        _btnSpawnPatient = FindChildComponent<Button>("m_goPatientSpawn/m_btnSpawnPatient");
        _goPatientCured = FindChild("m_goPatientCured").gameObject;
        _inputCuredPatientID = FindChildComponent<TMP_InputField>("m_goPatientCured/m_inputCuredPatientID");
        _inputCuredPatientICount = FindChildComponent<TMP_InputField>("m_goPatientCured/m_inputCuredPatientICount");
        _btnCireddPatient = FindChildComponent<Button>("m_goPatientCured/m_btnCireddPatient");
        _goAddItem = FindChild("m_goAddItem").gameObject;
        _inputItemID = FindChildComponent<TMP_InputField>("m_goAddItem/m_inputItemID");
        _inputItemCount = FindChildComponent<TMP_InputField>("m_goAddItem/m_inputItemCount");
        _btnCAddItem = FindChildComponent<Button>("m_goAddItem/m_btnCAddItem");
        _btnHospitalLevel.onClick.AddListener(OnClick_btnHospitalLevelBtn);
        _btnAddDollar.onClick.AddListener(OnClick_btnAddDollarBtn);
        _btnAddDiamond.onClick.AddListener(OnClick_btnAddDiamondBtn);
        _btnAddResearchPoint.onClick.AddListener(OnClick_btnAddResearchPointBtn);
        _btnClose.onClick.AddListener(OnClick_btnCloseBtn);
        _btnSpawnPatient.onClick.AddListener(OnClick_btnSpawnPatientBtn);
        _btnCireddPatient.onClick.AddListener(OnClick_btnCireddPatientBtn);
        _btnCAddItem.onClick.AddListener(OnClick_btnCAddItemBtn);
    }

    public override void OnRefresh()
    {
        _textHospitalLevel.text = GameSystemLocator.PlayerSystem.HospitalLevel.ToString();
    }

    private void OnClick_btnHospitalLevelBtn()
    {
        // Grants one experience point and reads HospitalLevel again, so the label shows whatever
        // level PlayerSystem now reports.
        GameSystemLocator.PlayerSystem.AddExpAndTryLevelUp(1);
        _textHospitalLevel.text = GameSystemLocator.PlayerSystem.HospitalLevel.ToString();
    }

    private void OnClick_btnAddDollarBtn()
    {
        GameSystemLocator.PlayerSystem.AddCurrency(CurrencyType.Gold, 1000000000);
    }

    private void OnClick_btnAddDiamondBtn()
    {
        GameSystemLocator.PlayerSystem.AddCurrency(CurrencyType.Diamond, 100000);
    }

    private void OnClick_btnCloseBtn()
    {
        Close();
    }

    private void OnClick_btnAddResearchPointBtn()
    {
        // Research points are granted through the item API by ID, not as a currency.
        GameSystemLocator.PlayerSystem.AddItem((int)ItemID.ResearchPoint, 100000);
    }

    private void OnClick_btnSpawnPatientBtn()
    {
        // An empty field makes the click do nothing; otherwise both texts go straight to
        // int.Parse.
        if (_inputPatientID.text == "" ||  _inputPatientICount.text == "")
        {
            return;
        }
        int spawnPatientID = int.Parse(_inputPatientID.text);
        int spawnPatientCount = int.Parse(_inputPatientICount.text);

        for (int i = 0; i < spawnPatientCount; i++)
        {
            
            // Each pass looks up the same config, takes a patient from the pool, initialises it
            // and starts its spawn, so count 3 starts three spawns within one click.
            PatientSpawnDataConfig patientSpawnData = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(spawnPatientID);
            var patient = MemoryPool.Acquire<Patient>();
            patient.Init(1, patientSpawnData);
            // The spawn runs in the background under SimulateDirector's cancel token, and the
            // patient is registered with the director without waiting for the spawn to finish.
            patient.SpawnToWorld(SimulateDirector.CancelToken).Forget();

            GameBase.Singleton<SimulateDirector>.Instance.AddPatient(patient);
        }
    }

    private void OnClick_btnCireddPatientBtn()
    {
        if (_inputCuredPatientID.text == "" ||  _inputCuredPatientICount.text == "")
        {
            return;
        }
        int patientID = int.Parse(_inputCuredPatientID.text);
        int patientCount = int.Parse(_inputCuredPatientICount.text);
        
        // Patients are not changed here: the ID and count go out as the OnPatientCure event, so ID
        // 5 and count 2 send (5, 2) to its listeners.
        GameEvent.Send<int, int>(PatientEvent.OnPatientCure, patientID, patientCount);
    }

    private void OnClick_btnCAddItemBtn()
    {
        if (_inputItemID.text == "" ||  _inputItemCount.text == "")
        {
            return;
        }
        int itemID = int.Parse(_inputItemID.text);
        // An item ID or count of 0 ends the click early; any other parsed value, including a
        // negative one, reaches AddItem.
        if (itemID == 0)
        {
            return;
        }
        int itemCount = int.Parse(_inputItemCount.text);
        if (itemCount == 0)
        {
            return;
        }
        GameSystemLocator.PlayerSystem.AddItem(itemID, itemCount);
    }
}
