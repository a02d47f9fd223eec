/*
 * Base for service nodes driven by a meta node. Organize binds each device provider and each
 * listed facility of the zone. Validate then marks the node usable only when every listed facility
 * exists and is built. OnFacilityBuilt rebinds and revalidates when a listed facility appears.
 * IsAvailable also requires the node not to be Busy, which USStart and USFinished toggle.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using ProtoHelper;

public abstract class USNode : ServiceNode
{
    /// <summary>
    /// Must be set by the subclass before Organize, which reads its lists.
    /// </summary>
    protected USNodeMeta _metaNode = null;

    public abstract void BindServiceDevice(DeviceProviderDesc deviceProviderDes);

    public override void Organize()
    {
        foreach (var deviceProviderDes in _metaNode.DeviceProviders)
        {
            BindServiceDevice(deviceProviderDes);
        }

        foreach (var facilityMetaNode in _metaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(facilityMetaNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    /// <summary>
    /// Returns true only for a facility this node lists; any other facility leaves the node
    /// untouched.
    /// </summary>
    public bool OnFacilityBuilt(Facility facility)
    {
        foreach (var node in _metaNode.Facilities)
        {
            if (node.FacilityInstanceID == facility.Id)
            {
                BindFacility(facility);
                Validate();
                return true;
            }
        }

        return false;
    }

    public override bool IsAvailable()
    {
        if (!bValidate)
        {
            return false;
        }

        if (Busy)
        {
            return false;
        }

        return true;
    }

    protected virtual void USStart()
    {
        Busy = true;
    }

    protected virtual void USFinished()
    {
        Busy = false;
    }


    /// <summary>
    /// Stops at the first missing or unbuilt facility and stores the result in bValidate. An empty
    /// facility list makes the node valid.
    /// </summary>
    protected bool Validate()
    {
        for (var i = 0; i < _metaNode.Facilities.Count; i++)
        {
            var facility = Zone.GetFacilityByID(_metaNode.Facilities[i].FacilityInstanceID);
            if (facility == null)
            {
                AlkaidEngine.Log.Error($"{Zone.ZoneBaseInfo.TypeName}:{Zone.Id},DT流程中引用了不存在的设施");
                return bValidate = false;
            }

            if (!facility.HasBuilt())
            {
                return bValidate = false;
            }
        }

        return bValidate = true;
    }

    /// <summary>
    /// Does nothing when the queue is empty. The actor's Execute runs without being awaited, under
    /// the world token.
    /// </summary>
    protected void CallNextActor()
    {
        var nextActor = Zone.GetActorInWaitingQueue();
        if (nextActor == null)
        {
            return;
        }

        //为病人清理碎片化移动过程
        nextActor.OnWillEnterZone();
        Execute(nextActor, SimulateDirector.Instance.WorldCTS.Token).Forget();
    }

    public override List<FacilityMetaNode> GetFacilityMetaNodes()
    {
        return _metaNode.Facilities;
    }
    
    /// <summary>
    /// Returns at once when no coffee machine is free. IsCoffeeReady is cleared before the walk
    /// starts. The drink animation waits on the world token, not on clt.
    /// </summary>
    protected async UniTask TryToDrinkCoffee(Staff staff, CancellationToken clt)
    {
        var coffeeMachine = Zone.GetAvailableCoffeeMachine();
        if (coffeeMachine == null)
        {
            return;
        }
        
        coffeeMachine.IsCoffeeReady = false;
        await staff.MoveToDestination(coffeeMachine.InteractPosition, clt);
        staff.RootTransform.rotation = coffeeMachine.InteractRotation;
        await DTUitl.WaitForAnimationFinish(staff, AnimationHash.AS_StandingDrink, SimulateDirector.CancelToken);
        staff.ModifyStamina(coffeeMachine.GetStaminaRecoverValue());
        coffeeMachine.OnCoffeeDrank();
    }
}
