/*
 * Holds one lazily created instance of each config table, plus a loader function that maps a table
 * key to a Luban.ByteBuf. Each property getter builds its table from the loader on first read and
 * caches it in its backing field. It then calls ResolveRef with this Tables, so a table can reach
 * others, and those load on demand through the same getters. Setters install a ready table and
 * resolve it at once. No table is read at construction. The loader is used only when a getter
 * first finds its field null.
 */
namespace GameConfig
{
public class Tables
{
    /// <summary>
    /// Null means this table has not been loaded or set yet. Each backing field below follows the
    /// same rule.
    /// </summary>
    private MapConfigTable m_MapConfigTable;
    /// <summary>
    /// The loader key is the type name in lower case, so MapConfigTable reads "mapconfigtable".
    /// Every table in this class follows the same naming rule.
    /// </summary>
    public MapConfigTable MapConfigTable
    {
        get
        {
            // This null check is the only load guard. Once a table is cached, the loader is never
            // called for it again through this getter.
            if(m_MapConfigTable == null)
            {
                // If the loader or the table constructor throws, the field stays null, so the next
                // read tries the load again.
                m_MapConfigTable = new MapConfigTable(defaultLoader("mapconfigtable"));
                // ResolveRef runs after the field is assigned. A reference back to this table
                // during resolution therefore gets the cached instance instead of starting a
                // second load. If ResolveRef throws, the table stays cached without another
                // resolve.
                m_MapConfigTable.ResolveRef(this);
            }
            return m_MapConfigTable;
        }
        // The value must not be null, because ResolveRef is called on it right away. Setting a
        // table replaces any cached one without consulting the loader.
        set { m_MapConfigTable = value; m_MapConfigTable.ResolveRef(this); }
    }
    private ItemConfigTable m_ItemConfigTable;
    /// <summary>
    /// Loaded from key "itemconfigtable". Reading this property never loads any table other than
    /// the ones its ResolveRef touches.
    /// </summary>
    public ItemConfigTable ItemConfigTable
    {
        get
        {
            if(m_ItemConfigTable == null)
            {
                m_ItemConfigTable = new ItemConfigTable(defaultLoader("itemconfigtable"));
                m_ItemConfigTable.ResolveRef(this);
            }
            return m_ItemConfigTable;
        }
        set { m_ItemConfigTable = value; m_ItemConfigTable.ResolveRef(this); }
    }
    private HospitalLevelConfigTable m_HospitalLevelConfigTable;
    /// <summary>
    /// Loaded from key "hospitallevelconfigtable" on the first read of this property.
    /// </summary>
    public HospitalLevelConfigTable HospitalLevelConfigTable
    {
        get
        {
            if(m_HospitalLevelConfigTable == null)
            {
                m_HospitalLevelConfigTable = new HospitalLevelConfigTable(defaultLoader("hospitallevelconfigtable"));
                m_HospitalLevelConfigTable.ResolveRef(this);
            }
            return m_HospitalLevelConfigTable;
        }
        set { m_HospitalLevelConfigTable = value; m_HospitalLevelConfigTable.ResolveRef(this); }
    }
    private FacilityInstConfigTable m_FacilityInstConfigTable;
    /// <summary>
    /// Loaded from key "facilityinstconfigtable". Its setter resolves the new table against
    /// whatever other tables are loaded or loadable at that moment.
    /// </summary>
    public FacilityInstConfigTable FacilityInstConfigTable
    {
        get
        {
            if(m_FacilityInstConfigTable == null)
            {
                m_FacilityInstConfigTable = new FacilityInstConfigTable(defaultLoader("facilityinstconfigtable"));
                m_FacilityInstConfigTable.ResolveRef(this);
            }
            return m_FacilityInstConfigTable;
        }
        set { m_FacilityInstConfigTable = value; m_FacilityInstConfigTable.ResolveRef(this); }
    }
    private FacilityBaseInfoTable m_FacilityBaseInfoTable;
    /// <summary>
    /// Loaded from key "facilitybaseinfotable" on first read.
    /// </summary>
    public FacilityBaseInfoTable FacilityBaseInfoTable
    {
        get
        {
            if(m_FacilityBaseInfoTable == null)
            {
                m_FacilityBaseInfoTable = new FacilityBaseInfoTable(defaultLoader("facilitybaseinfotable"));
                m_FacilityBaseInfoTable.ResolveRef(this);
            }
            return m_FacilityBaseInfoTable;
        }
        set { m_FacilityBaseInfoTable = value; m_FacilityBaseInfoTable.ResolveRef(this); }
    }
    private LocalizationConfigTable m_LocalizationConfigTable;
    /// <summary>
    /// Loaded from key "localizationconfigtable". Like the others, it is built at first access
    /// rather than in the constructor.
    /// </summary>
    public LocalizationConfigTable LocalizationConfigTable
    {
        get
        {
            if(m_LocalizationConfigTable == null)
            {
                m_LocalizationConfigTable = new LocalizationConfigTable(defaultLoader("localizationconfigtable"));
                m_LocalizationConfigTable.ResolveRef(this);
            }
            return m_LocalizationConfigTable;
        }
        set { m_LocalizationConfigTable = value; m_LocalizationConfigTable.ResolveRef(this); }
    }
    private ZoneBaseInfoConfigTable m_ZoneBaseInfoConfigTable;
    /// <summary>
    /// Loaded from key "zonebaseinfoconfigtable" on first read.
    /// </summary>
    public ZoneBaseInfoConfigTable ZoneBaseInfoConfigTable
    {
        get
        {
            if(m_ZoneBaseInfoConfigTable == null)
            {
                m_ZoneBaseInfoConfigTable = new ZoneBaseInfoConfigTable(defaultLoader("zonebaseinfoconfigtable"));
                m_ZoneBaseInfoConfigTable.ResolveRef(this);
            }
            return m_ZoneBaseInfoConfigTable;
        }
        set { m_ZoneBaseInfoConfigTable = value; m_ZoneBaseInfoConfigTable.ResolveRef(this); }
    }
    private ZoneInstConfigTable m_ZoneInstConfigTable;
    /// <summary>
    /// Loaded from key "zoneinstconfigtable" on first read.
    /// </summary>
    public ZoneInstConfigTable ZoneInstConfigTable
    {
        get
        {
            if(m_ZoneInstConfigTable == null)
            {
                m_ZoneInstConfigTable = new ZoneInstConfigTable(defaultLoader("zoneinstconfigtable"));
                m_ZoneInstConfigTable.ResolveRef(this);
            }
            return m_ZoneInstConfigTable;
        }
        set { m_ZoneInstConfigTable = value; m_ZoneInstConfigTable.ResolveRef(this); }
    }
    private GameMisicTable m_GameMisicTable;
    /// <summary>
    /// Loaded from key "gamemisictable", the lower-cased form of this property's type name.
    /// </summary>
    public GameMisicTable GameMisicTable
    {
        get
        {
            if(m_GameMisicTable == null)
            {
                m_GameMisicTable = new GameMisicTable(defaultLoader("gamemisictable"));
                m_GameMisicTable.ResolveRef(this);
            }
            return m_GameMisicTable;
        }
        set { m_GameMisicTable = value; m_GameMisicTable.ResolveRef(this); }
    }
    private DialogueGroupTable m_DialogueGroupTable;
    /// <summary>
    /// Loaded from key "dialoguegrouptable" on first read.
    /// </summary>
    public DialogueGroupTable DialogueGroupTable
    {
        get
        {
            if(m_DialogueGroupTable == null)
            {
                m_DialogueGroupTable = new DialogueGroupTable(defaultLoader("dialoguegrouptable"));
                m_DialogueGroupTable.ResolveRef(this);
            }
            return m_DialogueGroupTable;
        }
        set { m_DialogueGroupTable = value; m_DialogueGroupTable.ResolveRef(this); }
    }
    private DialogueActorTable m_DialogueActorTable;
    /// <summary>
    /// Loaded from key "dialogueactortable" on first read.
    /// </summary>
    public DialogueActorTable DialogueActorTable
    {
        get
        {
            if(m_DialogueActorTable == null)
            {
                m_DialogueActorTable = new DialogueActorTable(defaultLoader("dialogueactortable"));
                m_DialogueActorTable.ResolveRef(this);
            }
            return m_DialogueActorTable;
        }
        set { m_DialogueActorTable = value; m_DialogueActorTable.ResolveRef(this); }
    }
    private DialogueContentTable m_DialogueContentTable;
    /// <summary>
    /// Loaded from key "dialoguecontenttable" on first read.
    /// </summary>
    public DialogueContentTable DialogueContentTable
    {
        get
        {
            if(m_DialogueContentTable == null)
            {
                m_DialogueContentTable = new DialogueContentTable(defaultLoader("dialoguecontenttable"));
                m_DialogueContentTable.ResolveRef(this);
            }
            return m_DialogueContentTable;
        }
        set { m_DialogueContentTable = value; m_DialogueContentTable.ResolveRef(this); }
    }
    private ZoneLevelConfigTable m_ZoneLevelConfigTable;
    /// <summary>
    /// Loaded from key "zonelevelconfigtable" on first read.
    /// </summary>
    public ZoneLevelConfigTable ZoneLevelConfigTable
    {
        get
        {
            if(m_ZoneLevelConfigTable == null)
            {
                m_ZoneLevelConfigTable = new ZoneLevelConfigTable(defaultLoader("zonelevelconfigtable"));
                m_ZoneLevelConfigTable.ResolveRef(this);
            }
            return m_ZoneLevelConfigTable;
        }
        set { m_ZoneLevelConfigTable = value; m_ZoneLevelConfigTable.ResolveRef(this); }
    }
    private AttributeInfoTable m_AttributeInfoTable;
    /// <summary>
    /// Loaded from key "attributeinfotable" on first read.
    /// </summary>
    public AttributeInfoTable AttributeInfoTable
    {
        get
        {
            if(m_AttributeInfoTable == null)
            {
                m_AttributeInfoTable = new AttributeInfoTable(defaultLoader("attributeinfotable"));
                m_AttributeInfoTable.ResolveRef(this);
            }
            return m_AttributeInfoTable;
        }
        set { m_AttributeInfoTable = value; m_AttributeInfoTable.ResolveRef(this); }
    }
    private ZoneFunctionTypeTable m_ZoneFunctionTypeTable;
    /// <summary>
    /// Loaded from key "zonefunctiontypetable" on first read.
    /// </summary>
    public ZoneFunctionTypeTable ZoneFunctionTypeTable
    {
        get
        {
            if(m_ZoneFunctionTypeTable == null)
            {
                m_ZoneFunctionTypeTable = new ZoneFunctionTypeTable(defaultLoader("zonefunctiontypetable"));
                m_ZoneFunctionTypeTable.ResolveRef(this);
            }
            return m_ZoneFunctionTypeTable;
        }
        set { m_ZoneFunctionTypeTable = value; m_ZoneFunctionTypeTable.ResolveRef(this); }
    }
    private StaffTypeInfoTable m_StaffTypeInfoTable;
    /// <summary>
    /// Loaded from key "stafftypeinfotable". Its ResolveRef visits each StaffTypeInfoConfig, whose
    /// ResolveRef is empty, so loading it reads no other table.
    /// </summary>
    public StaffTypeInfoTable StaffTypeInfoTable
    {
        get
        {
            if(m_StaffTypeInfoTable == null)
            {
                m_StaffTypeInfoTable = new StaffTypeInfoTable(defaultLoader("stafftypeinfotable"));
                m_StaffTypeInfoTable.ResolveRef(this);
            }
            return m_StaffTypeInfoTable;
        }
        // A table passed to this setter keeps its own rows. Lookups through this property then use
        // them until another value is set.
        set { m_StaffTypeInfoTable = value; m_StaffTypeInfoTable.ResolveRef(this); }
    }
    private StaffTrainingInfoTable m_StaffTrainingInfoTable;
    /// <summary>
    /// Loaded from key "stafftraininginfotable" on first read.
    /// </summary>
    public StaffTrainingInfoTable StaffTrainingInfoTable
    {
        get
        {
            if(m_StaffTrainingInfoTable == null)
            {
                m_StaffTrainingInfoTable = new StaffTrainingInfoTable(defaultLoader("stafftraininginfotable"));
                m_StaffTrainingInfoTable.ResolveRef(this);
            }
            return m_StaffTrainingInfoTable;
        }
        set { m_StaffTrainingInfoTable = value; m_StaffTrainingInfoTable.ResolveRef(this); }
    }
    private RandomNameTable m_RandomNameTable;
    /// <summary>
    /// Loaded from key "randomnametable" on first read.
    /// </summary>
    public RandomNameTable RandomNameTable
    {
        get
        {
            if(m_RandomNameTable == null)
            {
                m_RandomNameTable = new RandomNameTable(defaultLoader("randomnametable"));
                m_RandomNameTable.ResolveRef(this);
            }
            return m_RandomNameTable;
        }
        set { m_RandomNameTable = value; m_RandomNameTable.ResolveRef(this); }
    }
    private StaffAppearanceTable m_StaffAppearanceTable;
    /// <summary>
    /// Loaded from key "staffappearancetable" on first read.
    /// </summary>
    public StaffAppearanceTable StaffAppearanceTable
    {
        get
        {
            if(m_StaffAppearanceTable == null)
            {
                m_StaffAppearanceTable = new StaffAppearanceTable(defaultLoader("staffappearancetable"));
                m_StaffAppearanceTable.ResolveRef(this);
            }
            return m_StaffAppearanceTable;
        }
        set { m_StaffAppearanceTable = value; m_StaffAppearanceTable.ResolveRef(this); }
    }
    private IllnessTable m_IllnessTable;
    /// <summary>
    /// Loaded from key "illnesstable" on first read.
    /// </summary>
    public IllnessTable IllnessTable
    {
        get
        {
            if(m_IllnessTable == null)
            {
                m_IllnessTable = new IllnessTable(defaultLoader("illnesstable"));
                m_IllnessTable.ResolveRef(this);
            }
            return m_IllnessTable;
        }
        set { m_IllnessTable = value; m_IllnessTable.ResolveRef(this); }
    }
    private PatientAppearanceTable m_PatientAppearanceTable;
    /// <summary>
    /// Loaded from key "patientappearancetable" on first read.
    /// </summary>
    public PatientAppearanceTable PatientAppearanceTable
    {
        get
        {
            if(m_PatientAppearanceTable == null)
            {
                m_PatientAppearanceTable = new PatientAppearanceTable(defaultLoader("patientappearancetable"));
                m_PatientAppearanceTable.ResolveRef(this);
            }
            return m_PatientAppearanceTable;
        }
        set { m_PatientAppearanceTable = value; m_PatientAppearanceTable.ResolveRef(this); }
    }
    private PatientSpawnDataTable m_PatientSpawnDataTable;
    /// <summary>
    /// Loaded from key "patientspawndatatable" on first read.
    /// </summary>
    public PatientSpawnDataTable PatientSpawnDataTable
    {
        get
        {
            if(m_PatientSpawnDataTable == null)
            {
                m_PatientSpawnDataTable = new PatientSpawnDataTable(defaultLoader("patientspawndatatable"));
                m_PatientSpawnDataTable.ResolveRef(this);
            }
            return m_PatientSpawnDataTable;
        }
        set { m_PatientSpawnDataTable = value; m_PatientSpawnDataTable.ResolveRef(this); }
    }
    private DialogBubbleTable m_DialogBubbleTable;
    /// <summary>
    /// Loaded from key "dialogbubbletable" on first read.
    /// </summary>
    public DialogBubbleTable DialogBubbleTable
    {
        get
        {
            if(m_DialogBubbleTable == null)
            {
                m_DialogBubbleTable = new DialogBubbleTable(defaultLoader("dialogbubbletable"));
                m_DialogBubbleTable.ResolveRef(this);
            }
            return m_DialogBubbleTable;
        }
        set { m_DialogBubbleTable = value; m_DialogBubbleTable.ResolveRef(this); }
    }
    private MoodTable m_MoodTable;
    /// <summary>
    /// Loaded from key "moodtable" on first read.
    /// </summary>
    public MoodTable MoodTable
    {
        get
        {
            if(m_MoodTable == null)
            {
                m_MoodTable = new MoodTable(defaultLoader("moodtable"));
                m_MoodTable.ResolveRef(this);
            }
            return m_MoodTable;
        }
        set { m_MoodTable = value; m_MoodTable.ResolveRef(this); }
    }
    private MissionTable m_MissionTable;
    /// <summary>
    /// Loaded from key "missiontable" on first read.
    /// </summary>
    public MissionTable MissionTable
    {
        get
        {
            if(m_MissionTable == null)
            {
                m_MissionTable = new MissionTable(defaultLoader("missiontable"));
                m_MissionTable.ResolveRef(this);
            }
            return m_MissionTable;
        }
        set { m_MissionTable = value; m_MissionTable.ResolveRef(this); }
    }
    private NeighborhoodUnlockLevelRewardTable m_NeighborhoodUnlockLevelRewardTable;
    /// <summary>
    /// Loaded from key "neighborhoodunlocklevelrewardtable" on first read.
    /// </summary>
    public NeighborhoodUnlockLevelRewardTable NeighborhoodUnlockLevelRewardTable
    {
        get
        {
            if(m_NeighborhoodUnlockLevelRewardTable == null)
            {
                m_NeighborhoodUnlockLevelRewardTable = new NeighborhoodUnlockLevelRewardTable(defaultLoader("neighborhoodunlocklevelrewardtable"));
                m_NeighborhoodUnlockLevelRewardTable.ResolveRef(this);
            }
            return m_NeighborhoodUnlockLevelRewardTable;
        }
        set { m_NeighborhoodUnlockLevelRewardTable = value; m_NeighborhoodUnlockLevelRewardTable.ResolveRef(this); }
    }
    private ZoneUnlockConsumptionTable m_ZoneUnlockConsumptionTable;
    /// <summary>
    /// Loaded from key "zoneunlockconsumptiontable" on first read.
    /// </summary>
    public ZoneUnlockConsumptionTable ZoneUnlockConsumptionTable
    {
        get
        {
            if(m_ZoneUnlockConsumptionTable == null)
            {
                m_ZoneUnlockConsumptionTable = new ZoneUnlockConsumptionTable(defaultLoader("zoneunlockconsumptiontable"));
                m_ZoneUnlockConsumptionTable.ResolveRef(this);
            }
            return m_ZoneUnlockConsumptionTable;
        }
        set { m_ZoneUnlockConsumptionTable = value; m_ZoneUnlockConsumptionTable.ResolveRef(this); }
    }
    private CycleEventTable m_CycleEventTable;
    /// <summary>
    /// Loaded from key "cycleeventtable" on first read.
    /// </summary>
    public CycleEventTable CycleEventTable
    {
        get
        {
            if(m_CycleEventTable == null)
            {
                m_CycleEventTable = new CycleEventTable(defaultLoader("cycleeventtable"));
                m_CycleEventTable.ResolveRef(this);
            }
            return m_CycleEventTable;
        }
        set { m_CycleEventTable = value; m_CycleEventTable.ResolveRef(this); }
    }
    private AutoRegenTable m_AutoRegenTable;
    /// <summary>
    /// Loaded from key "autoregentable" on first read.
    /// </summary>
    public AutoRegenTable AutoRegenTable
    {
        get
        {
            if(m_AutoRegenTable == null)
            {
                m_AutoRegenTable = new AutoRegenTable(defaultLoader("autoregentable"));
                m_AutoRegenTable.ResolveRef(this);
            }
            return m_AutoRegenTable;
        }
        set { m_AutoRegenTable = value; m_AutoRegenTable.ResolveRef(this); }
    }
    private GameplayUnlockTable m_GameplayUnlockTable;
    /// <summary>
    /// Loaded from key "gameplayunlocktable" on first read.
    /// </summary>
    public GameplayUnlockTable GameplayUnlockTable
    {
        get
        {
            if(m_GameplayUnlockTable == null)
            {
                m_GameplayUnlockTable = new GameplayUnlockTable(defaultLoader("gameplayunlocktable"));
                m_GameplayUnlockTable.ResolveRef(this);
            }
            return m_GameplayUnlockTable;
        }
        set { m_GameplayUnlockTable = value; m_GameplayUnlockTable.ResolveRef(this); }
    }
    private IllnessPhenotypeTable m_IllnessPhenotypeTable;
    /// <summary>
    /// Loaded from key "illnessphenotypetable" on first read.
    /// </summary>
    public IllnessPhenotypeTable IllnessPhenotypeTable
    {
        get
        {
            if(m_IllnessPhenotypeTable == null)
            {
                m_IllnessPhenotypeTable = new IllnessPhenotypeTable(defaultLoader("illnessphenotypetable"));
                m_IllnessPhenotypeTable.ResolveRef(this);
            }
            return m_IllnessPhenotypeTable;
        }
        set { m_IllnessPhenotypeTable = value; m_IllnessPhenotypeTable.ResolveRef(this); }
    }
    private TextPoolTable m_TextPoolTable;
    /// <summary>
    /// Loaded from key "textpooltable". Its buffer must hold exactly one record.
    /// </summary>
    public TextPoolTable TextPoolTable
    {
        get
        {
            if(m_TextPoolTable == null)
            {
                // TextPoolTable throws SerializationException unless the leading size is 1. The
                // field then stays null, so every later read calls the loader again and throws
                // again.
                m_TextPoolTable = new TextPoolTable(defaultLoader("textpooltable"));
                m_TextPoolTable.ResolveRef(this);
            }
            return m_TextPoolTable;
        }
        set { m_TextPoolTable = value; m_TextPoolTable.ResolveRef(this); }
    }
    private SkillTable m_SkillTable;
    /// <summary>
    /// Loaded from key "skilltable" on first read.
    /// </summary>
    public SkillTable SkillTable
    {
        get
        {
            if(m_SkillTable == null)
            {
                m_SkillTable = new SkillTable(defaultLoader("skilltable"));
                m_SkillTable.ResolveRef(this);
            }
            return m_SkillTable;
        }
        set { m_SkillTable = value; m_SkillTable.ResolveRef(this); }
    }
    private SkillLevelTable m_SkillLevelTable;
    /// <summary>
    /// Loaded from key "skillleveltable" on first read.
    /// </summary>
    public SkillLevelTable SkillLevelTable
    {
        get
        {
            if(m_SkillLevelTable == null)
            {
                m_SkillLevelTable = new SkillLevelTable(defaultLoader("skillleveltable"));
                m_SkillLevelTable.ResolveRef(this);
            }
            return m_SkillLevelTable;
        }
        set { m_SkillLevelTable = value; m_SkillLevelTable.ResolveRef(this); }
    }
    private SkillPoolTable m_SkillPoolTable;
    /// <summary>
    /// Loaded from key "skillpooltable" on first read.
    /// </summary>
    public SkillPoolTable SkillPoolTable
    {
        get
        {
            if(m_SkillPoolTable == null)
            {
                m_SkillPoolTable = new SkillPoolTable(defaultLoader("skillpooltable"));
                m_SkillPoolTable.ResolveRef(this);
            }
            return m_SkillPoolTable;
        }
        set { m_SkillPoolTable = value; m_SkillPoolTable.ResolveRef(this); }
    }
    private IllnessProficiencyTypeTable m_IllnessProficiencyTypeTable;
    /// <summary>
    /// Loaded from key "illnessproficiencytypetable" on first read.
    /// </summary>
    public IllnessProficiencyTypeTable IllnessProficiencyTypeTable
    {
        get
        {
            if(m_IllnessProficiencyTypeTable == null)
            {
                m_IllnessProficiencyTypeTable = new IllnessProficiencyTypeTable(defaultLoader("illnessproficiencytypetable"));
                m_IllnessProficiencyTypeTable.ResolveRef(this);
            }
            return m_IllnessProficiencyTypeTable;
        }
        set { m_IllnessProficiencyTypeTable = value; m_IllnessProficiencyTypeTable.ResolveRef(this); }
    }
    private OutHospitalBubbleTextTable m_OutHospitalBubbleTextTable;
    /// <summary>
    /// Loaded from key "outhospitalbubbletexttable" on first read.
    /// </summary>
    public OutHospitalBubbleTextTable OutHospitalBubbleTextTable
    {
        get
        {
            if(m_OutHospitalBubbleTextTable == null)
            {
                m_OutHospitalBubbleTextTable = new OutHospitalBubbleTextTable(defaultLoader("outhospitalbubbletexttable"));
                m_OutHospitalBubbleTextTable.ResolveRef(this);
            }
            return m_OutHospitalBubbleTextTable;
        }
        set { m_OutHospitalBubbleTextTable = value; m_OutHospitalBubbleTextTable.ResolveRef(this); }
    }
    private ShopTable m_ShopTable;
    /// <summary>
    /// Loaded from key "shoptable" on first read.
    /// </summary>
    public ShopTable ShopTable
    {
        get
        {
            if(m_ShopTable == null)
            {
                m_ShopTable = new ShopTable(defaultLoader("shoptable"));
                m_ShopTable.ResolveRef(this);
            }
            return m_ShopTable;
        }
        set { m_ShopTable = value; m_ShopTable.ResolveRef(this); }
    }
    private DepartmentLevelRewardTable m_DepartmentLevelRewardTable;
    /// <summary>
    /// Loaded from key "departmentlevelrewardtable". This is the last lazily loaded table in the
    /// class.
    /// </summary>
    public DepartmentLevelRewardTable DepartmentLevelRewardTable
    {
        get
        {
            if(m_DepartmentLevelRewardTable == null)
            {
                m_DepartmentLevelRewardTable = new DepartmentLevelRewardTable(defaultLoader("departmentlevelrewardtable"));
                m_DepartmentLevelRewardTable.ResolveRef(this);
            }
            return m_DepartmentLevelRewardTable;
        }
        set { m_DepartmentLevelRewardTable = value; m_DepartmentLevelRewardTable.ResolveRef(this); }
    }

    /// <summary>
    /// Maps a table key to the buffer to deserialize. It is invoked once per successful lazy load,
    /// at the moment a getter first finds its field null.
    /// </summary>
    private System.Func<string, Luban.ByteBuf> defaultLoader;
    
    /// <summary>
    /// Only stores the loader. A null loader is accepted here and fails only when a getter first
    /// invokes it.
    /// </summary>
    public Tables(System.Func<string, Luban.ByteBuf> loader)
    {
        SetDefaultLoader(loader);
        Init();
    }

    /// <summary>
    /// Replacing the loader affects only tables not yet loaded or set. Tables already cached keep
    /// the data read through the earlier loader.
    /// </summary>
    public void SetDefaultLoader(System.Func<string, Luban.ByteBuf> loader)
    {
        if (defaultLoader != null)
        {
            defaultLoader = null;
        }
        defaultLoader = loader;
    }

    /// <summary>
    /// Called once by the constructor after the loader is set. It does no work, so no table is
    /// loaded here.
    /// </summary>
    public void Init()
    {
    }
}
}
