/*
 * Draws one map node on the world map. Refresh(Map) looks up the player's level data for that map
 * ID and picks a locked or unlocked look: grayscale with hidden research info, or coloured stars,
 * a research rate and a link line. Clicking a node that has data and is not the current map sends
 * OnRequestToOtherMap, which WorldMapView handles. BindedLevelData and CarPosition let the map
 * view find nodes and place its car.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoWidget : UIWidget
{
    private Image _imgBackground;
    private TextMeshProUGUI _textNo;
    private TextMeshProUGUI _textName;
    /// <summary>
    /// Holds the three star images in order, so star index i matches the i-th earned star.
    /// </summary>
    private Image[] _imgStars = new Image[3];
    private Image _imgStar0;
    private Image _imgStar1;
    private Image _imgStar2;
    private Image _imgRPIcon;
    private TextMeshProUGUI _textRPGenerate;
    private Transform _tfCarPosition;
    private Image _imgLine;
    private Button _btnClick;
    /// <summary>
    /// Null when the player has no data for this map, which marks the node as locked.
    /// </summary>
    private LevelData _bindedLevelData;


    public LevelData BindedLevelData => _bindedLevelData;
    public Vector3 CarPosition => _tfCarPosition.position;

    public override void BindScriptComponent()
    {
        _imgBackground = FindChildComponent<Image>("m_imgBackground");
        _textNo = FindChildComponent<TextMeshProUGUI>("m_textNo");
        _textName = FindChildComponent<TextMeshProUGUI>("m_textName");
        _imgStar0 = FindChildComponent<Image>("m_imgStar0");
        _imgStars[0] = _imgStar0;
        _imgStar1 = FindChildComponent<Image>("m_imgStar1");
        _imgStars[1] = _imgStar1;
        _imgStar2 = FindChildComponent<Image>("m_imgStar2");
        _imgStars[2] = _imgStar2;
        _imgRPIcon = FindChildComponent<Image>("m_imgRPIcon");
        _textRPGenerate = FindChildComponent<TextMeshProUGUI>("m_textRPGenerate");
        _tfCarPosition = FindChild("m_tfCarPosition");
        _imgLine = FindChildComponent<Image>("m_imgLine");
        _btnClick = FindChildComponent<Button>("m_btnClick");
        _btnClick.onClick.AddListener(OnClick_btnClickBtn);
    }

    private void OnClick_btnClickBtn()
    {
        // Locked nodes and the map the player is already on ignore clicks.
        if (_bindedLevelData == null || _bindedLevelData.MapID == GameSystemLocator.PlayerSystem.CurMapID)
            return;
        GameEvent.Send(ViewEvent.OnRequestToOtherMap, _bindedLevelData.MapID);
    }

    public void Refresh(Map mapConfig)
    {
        // Prefixes a zero to the ID, so ID 3 shows "03" and ID 12 shows "012".
        _textNo.text = string.Format("0{0}", mapConfig.Id);
        _textName.text = mapConfig.Name.Localize();

        _bindedLevelData = GameSystemLocator.PlayerSystem.GetLevelByID(mapConfig.Id);
        if (_bindedLevelData != null)
            RefreshWhenLevelUnlocked(mapConfig.Id, _bindedLevelData);
        else
            RefreshWhenLevelLocked();
    }

    /// <summary>
    /// Stars stay visible but grayscale. Only the research icon, rate and line are hidden.
    /// </summary>
    private void RefreshWhenLevelLocked()
    {
        _imgBackground.ToggleGrayscale(true);
        for (int i = 0; i < _imgStars.Length; i++)
            _imgStars[i].ToggleGrayscale(true);

        _imgRPIcon.enabled = false;
        _textRPGenerate.enabled = false;
        _imgLine.enabled = false;
    }

    private void RefreshWhenLevelUnlocked(int levelID, LevelData levelData)
    {
        _imgBackground.ToggleGrayscale(false);
        _imgRPIcon.enabled = true;
        _textRPGenerate.enabled = true;

        // The connecting line is hidden when the following level has no player data, and shown
        // otherwise.
        LevelData nextLevel = GameSystemLocator.PlayerSystem.GetLevelByID(levelID + 1);
        _imgLine.enabled = nextLevel != null;

        // The reward row is keyed by both the level's neighborhood unlock level and the map ID.
        NeighborhoodUnlockLevelRewardConfig levelRewardConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(levelData.NeighborhoodUnlockLevel, levelID);

        int star = levelRewardConfig.Star;
        // With star 2, stars 0 and 1 are coloured and star 2 is gray. Any star value of 3 or more
        // colours all three.
        for (int i = 0; i < 3; i++)
        {
            if (i < star)
                _imgStars[i].ToggleGrayscale(false);
            else
                _imgStars[i].ToggleGrayscale(true);
        }

        // For example, an output speed of 10 gives 10 * 3600 / 30 = 1200 and shows "1200/h".
        _textRPGenerate.text = string.Format("{0}/h",
            levelRewardConfig.ResearchPointOutputSpeed * 3600 / 30);
    }
}
