/*
 * Plays the flying-reward effect: a reward is mapped to a reward type, and a capped number of
 * pooled icons each fly along a quadratic Bezier from a start point to a target. Canvas rewards
 * start at a point projected into the effect canvas and end at the matching currency icon of the
 * main view. The in-scene coin type instead flies in world space toward a registered piggy bank
 * position. Init must run before any AddItem, because every canvas conversion uses the root it
 * finds. Finished icons are deactivated and returned to a per-type pool for reuse.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class RewardAnimationSystem : GameSystem
{
    private RectTransform _canvasRoot;
    /// <summary>
    /// Per-type pool of idle icons; an entry is created on first request, before any icon of that
    /// type is handed out.
    /// </summary>
    private Dictionary<RewardType, List<GameObject>> _cacheDic = new Dictionary<RewardType, List<GameObject>>();
    /// <summary>
    /// Parent for in-scene coins. It sits at the origin with default rotation and scale, so a
    /// child's local position equals its world position.
    /// </summary>
    private GameObject _sceneBezierLineRoot;
    /// <summary>
    /// Stays Vector3.zero until RegisterPiggyBank is called.
    /// </summary>
    private Vector3 _piggyBankPosition;

    public override void Init()
    {
        _canvasRoot = GameObject.FindWithTag("UIEffectCanvas").GetComponent<RectTransform>();
        _sceneBezierLineRoot = new GameObject("SceneBezierLineRoot");
        _sceneBezierLineRoot.transform.position = Vector3.zero;

        // Kept across scene loads so that pooled scene coins parented here survive.
        Object.DontDestroyOnLoad(_sceneBezierLineRoot);
    }

    public void RegisterPiggyBank(GameObject piggyBank)
    {
        // Only the position at registration is stored; later moves of the object are not followed.
        _piggyBankPosition = piggyBank.transform.position;
    }

    public void AddItem(UIView fromView,RectTransform fromRect,int itemID, int itemCount,Action delayAction = null,int delayTimeMS = 1000)
    {
        // The callback runs on its own timer, in parallel with the flight, not after the icons
        // land.
        DelayAction(delayAction,  delayTimeMS).Forget();
        AddItem(itemID,itemCount, fromRect);
    }


    public void AddMissionRewardItem(MissionConfig missionConfig, RectTransform from, bool doubleReward = false)
    {
        //支援目前只有金币的奖励
        ItemRewardInfo info = missionConfig.Rewards[0];
        // Only the first reward entry is used; doubling turns a count of 50 into 100 for both the
        // credited amount and the animation.
        int addCount = doubleReward ?  info.Count * 2 : info.Count;
        ProceduralAnimation.AddCurrency(info.ItemID, addCount,SimulateDirector.CancelToken).Forget();
        AddItem(info.ItemID,addCount,from);
    }
    
    // 娱乐室商店购买成功立即获得奖励后播放飞钱动画
    public void PlayGoodsRewardAnimation(ShopConfig shopConfig,CurrencyType currencyType,RectTransform from,Action delayAction,int delayTimeMS,int useNumber = 1)
    {
        int goodsId = shopConfig.GoodsId;
        DelayAction(delayAction,  delayTimeMS).Forget();
        int rewardCount = 0;
        // Money shelf: the per-unit reward times useNumber. Silver coin shelf: the goods quantity.
        // Any other shelf leaves the count at 0, so no icons fly.
        if (shopConfig.ShelfType == ShelfType.MoneyShelf)
        {
            rewardCount = GameSystemLocator.ShopSystem.GetMoneyReward(goodsId) * useNumber;
                
        }
        else if (shopConfig.ShelfType == ShelfType.SilverCoinShelf)
        {
            rewardCount = shopConfig.GoodsQuantity;
        }
        
        AddItem((int) currencyType,rewardCount,from);
    }
    
    public void AddItem(int itemID, int itemCount, RectTransform from)
    {
        switch (itemID)
        {
            case (int)CurrencyType.Gold:
                AddItem(RewardType.E_Dollar,itemCount,from.position,RewardSpaceType.E_Canvas);
                break;
            case (int)CurrencyType.Diamond:
                AddItem(RewardType.E_Diamond,itemCount,from.position,RewardSpaceType.E_Canvas);
                break;
            case (int)CurrencyType.Reputation:
                AddItem(RewardType.E_Level,itemCount,from.position,RewardSpaceType.E_Canvas);
                break;
            default:
                // Item IDs at or above this illness enum value are treated as cured rewards; any
                // other unmatched ID plays nothing.
                if(itemID >= (int)IllnessType.E_LightFluWithLeukorrheaMale)
                    AddItem(RewardType.E_CuredReward,itemCount,from.position);
                break;
        }
    }
    
    public void AddItem(RewardType type, int count, Vector3 worldPos, RewardSpaceType spaceType = RewardSpaceType.E_Canvas)
    {
        Vector3 startPosition = GetStartPos(type, worldPos, spaceType);
        
        // At most 10 icons fly whatever the amount, so a reward of 25 shows 10 icons.
        if (count > 10)
        {
            count = 10;
        }

        Vector3 endPosition = GetEndPos(type);

        for (int i = 0; i < count; i++)
        {
            GameObject go = GetRewardItemGo(type);
            BezierLineAnimation bezierLineAnimation = go.GetComponent<BezierLineAnimation>();
            bezierLineAnimation.From = startPosition;

            // Staggered starts: with 10 icons the delays run 0, 0.05, …, 0.45 seconds.
            bezierLineAnimation.Delay = i * 0.05f;
            Vector3 offset = GetRandomOffset(type);
            // The control point is the start shifted by a random offset, which bends each icon's
            // path differently.
            bezierLineAnimation.Cross = new Vector3(startPosition.x+offset.x, startPosition.y+offset.y, startPosition.z+offset.z);
            bezierLineAnimation.To = endPosition;
            bezierLineAnimation.OnAnimationEnd = () =>
            {
                go.SetActive(false);
                // The pool list for this type always exists here, because GetRewardItemGo created
                // it before handing out the icon.
                _cacheDic[type].Add(go);
            };
            bezierLineAnimation.Play();
        }
    }

    private Vector3 GetStartPos(RewardType type, Vector3 worldPos, RewardSpaceType spaceType)
    {
        // 3D的物体要框UIEffectCanvas上，需要把物体的位置先转换成UIEffectCanvas的坐标
        Camera camera = spaceType == RewardSpaceType.E_World ?GameSystemLocator.CameraSystem.Camera :ModuleLocator.UI.UICamera;
        // In-scene coins live under the world-space root, so the world position is used unchanged.
        if (type == RewardType.E_CuredRewardInScene)
        {
            return worldPos;
        }
        else
        {
            // Canvas types: project to screen with the chosen camera, then into the effect
            // canvas's local space using the UI camera.
            Vector3 screenPoint = camera.WorldToScreenPoint(worldPos);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRoot,screenPoint,ModuleLocator.UI.UICamera,out localPoint);
            return localPoint;
        }

    }

    private Vector3 GetEndPos(RewardType type)
    {
        if (type == RewardType.E_Dollar || type == RewardType.E_Diamond || type == RewardType.E_Level || type == RewardType.E_CuredReward)
        {
            var go = GetTarget(type);
            // The target currency icon is on the UI canvas, so it is projected with the UI camera
            // and then mapped into the effect canvas.
            Vector2 uiPos = RectTransformUtility.WorldToScreenPoint(ModuleLocator.UI.UICamera,go.transform.position);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRoot,uiPos,ModuleLocator.UI.UICamera,out localPoint);
            return localPoint;
        }else if (type == RewardType.E_CuredRewardInScene)
        {
            return _piggyBankPosition;
        }
        // Types with no target end at the origin.
        return Vector3.zero;
    }

    private GameObject GetRewardItemGo(RewardType type)
    {
        if(!_cacheDic.TryGetValue(type, out var list))
        {
            list = new List<GameObject>();
            _cacheDic[type] = list;
        }

        if (list.Count > 0)
        {
            // Takes the oldest idle icon from the front; the pool only grows, because icons are
            // never destroyed here.
            GameObject go = list[0];
            list.RemoveAt(0);
            return go;
        }
        else
        {
            return LoadRewardItem(type);
        }
    }



    private GameObject LoadRewardItem(RewardType rewardType)
    {
        string path = string.Empty;
        Transform parent = _canvasRoot;
        switch (rewardType)
        {
            case RewardType.E_Dollar:
                path = "P_Dollar";
                break;
            case RewardType.E_Diamond:
                path = "P_Diamond";
                break;
            case RewardType.E_Level:
                path = "P_Level";
                break;
            case RewardType.E_CuredReward:
                path = "P_Coin";
                break;
            case RewardType.E_CuredRewardInScene:
                path = "FX_SceneSliverCoin";
                // Only the in-scene coin is parented to the world-space root; all other types go
                // under the canvas.
                parent = _sceneBezierLineRoot.transform;
                break;
        }

        GameObject go = ModuleLocator.Resource.LoadGameObject(path,parent,"");
        // Kept inactive until its flight starts, after its delay has passed.
        go.SetActive(false);
        return go;
    }

    private GameObject GetTarget(RewardType type)
    {
        switch (type)
        {
            case RewardType.E_Dollar:
                return GetTargetFromGameMainView(CurrencyType.Gold);
            case RewardType.E_Diamond:
                return GetTargetFromGameMainView(CurrencyType.Diamond);
            case RewardType.E_Level:
                return GetTargetFromGameMainView(CurrencyType.Reputation);
            case RewardType.E_CuredReward:
                return GetTargetFromGameMainView(CurrencyType.SilverCoin);
                
        }
        return null;
    }
    
    private Vector3 GetRandomOffset(RewardType type)
    {
        if (type == RewardType.E_CuredRewardInScene)
        {
            int x = UnityEngine.Random.Range(-2,-2);
            int z = UnityEngine.Random.Range(-1,-1);
            
            return new Vector3(x,0,z);
        }

        // Canvas offsets are integer canvas units: x in [-400, 400), y in [-200, 200), since
        // Random.Range with ints excludes the maximum.
        int xOffset = UnityEngine.Random.Range(-400, 400);
        int yOffset = UnityEngine.Random.Range(-200, 200);
        return new Vector3(xOffset, yOffset);
    }
    
    private GameObject GetTargetFromGameMainView(CurrencyType type)
    {
        var view = ModuleLocator.UI.GetView<GameMainView>();
        // Requires the main view to be present; its currency widget provides the target icon.
        return view.CurrencyWidget.GetIconGameObjectByCurrency(type);
    }
    
    private async UniTaskVoid DelayCloseView(UIView view, int delay)
    {
        await UniTask.Delay(delay);
        ModuleLocator.UI.CloseView(view.GetType());
    }
    
    private async UniTaskVoid DelayAction(Action action,int delayTime)
    {
        await UniTask.Delay(delayTime);
        // A null action is allowed and only the wait happens.
        action?.Invoke();
    }
}
