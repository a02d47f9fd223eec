/*
 * Runs a coffee machine that brews one coffee at a time. Each brew spawns a pooled progress circle
 * above the machine, waits for the CoffeeRespawn duration, then marks the coffee ready and,
 * outside the main zone, picks a staff member to drink it. OnSpawned caches the interaction and
 * circle positions on every spawn, but it starts the camera-size listener and the first brew only
 * once. Later brews start from OnCoffeeDrank. The circle is shown only while the camera is zoomed
 * in.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class CoffeeMachineFacility : Facility
{
    /// <summary>
    /// Set by the first OnSpawned, so a respawned model does not subscribe a second time or start a
    /// second brew.
    /// </summary>
    private bool _bStartup = false;
    private Vector3 _interactPosition;
    private Quaternion _interactionRotation;
    private Vector3 _progressCirclePosition;
    private ProgressCircle _progressCircle;
    
    public Vector3 InteractPosition => _interactPosition;
    public Quaternion InteractRotation => _interactionRotation;

    private bool _isCoffeeReady;
    public bool IsCoffeeReady
    {
        get { return _isCoffeeReady;}
        set { _isCoffeeReady = value;}
    }
    
    public CoffeeMachineFacility(Zone zone, FacilityMetaNode facilityNode) : base(zone, facilityNode)
    {
        Zone.AddCoffeeMachine(this);
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        var interactPosNode = FacilityGo.transform.Find("@InteractPos");
        _interactPosition = interactPosNode.position;
        _interactionRotation = interactPosNode.rotation;
        var circlePosNode = FacilityGo.transform.Find("@CirclePos");
        _progressCirclePosition = circlePosNode.position;
        
        if (!_bStartup)
        {
            _bStartup = true;
            GameEvent.AddEventListener<float>(AppEvent.CameraSizeChange, RefreshProgressCircleActiveState);
            GenerateCoffee().Forget();
        }
    }

    public void OnCoffeeDrank()
    {
        GenerateCoffee().Forget();
    }

    public int GetStaminaRecoverValue()
    {
        return (int)GetAttributeByType(AttributeType.CoffeeRecovery);
    }

    private async UniTaskVoid GenerateCoffee()
    {
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync(GameSettings.CoffeeCirclePrefab);
        _progressCircle = spawnHandle.GameObj.GetComponent<ProgressCircle>();
        _progressCircle.SpawnHandle = spawnHandle;
        _progressCircle.transform.position = _progressCirclePosition;
        // The attribute is truncated to whole units, so 4.9 waits 4.
        var cookDuration = (int)GetAttributeByType(AttributeType.CoffeeRespawn);
        RefreshProgressCircleActiveState(GameSystemLocator.CameraSystem.CameraSize);
        await _progressCircle.Wait(cookDuration, SimulateDirector.CancelToken);
        _progressCircle = null;
        _isCoffeeReady = true;

        if (Zone.ZoneBaseInfo.ZoneType != ZoneType.Main)
        {
            AssignStaff();
        }
    }

    private void AssignStaff()
    {
        var staffs = Zone.Staff;
        Staff staffToAssign = null;
        var minStamina = float.MaxValue;
        // Lowest stamina wins, and on a tie the earlier staff member is kept. Staff already
        // pending coffee are skipped, so an empty list or an all-pending list assigns no one.
        foreach (var staff in staffs)
        {
            if (staff.Stamina < minStamina && !staff.PendingDrinkCoffee)
            {
                minStamina = staff.Stamina;
                staffToAssign = staff;
            }
        }
        staffToAssign?.SetPendingDrinkCoffeeState(this);
    }
    
    private void RefreshProgressCircleActiveState(float size)
    {
        // Below 8.05 the circle shows; at 8.05 or more it hides. With no circle tracked, the null
        // check makes this a no-op.
        if (size < 8.05f)
        {
            _progressCircle?.SetActive(true);
        }
        else
        {
            _progressCircle?.SetActive(false);
        }
    }
}
