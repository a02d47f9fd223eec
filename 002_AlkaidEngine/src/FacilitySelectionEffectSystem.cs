/*
 * Tracks the selected facility and, for one not yet built, shows a flickering copy of its model
 * attached to the facility's scene root. Selecting always moves the camera first. A built facility
 * clears the previous selection, while an unbuilt one reuses the current copy when the base model
 * matches. When the selected facility is built, the copy is destroyed but the selection stays.
 */
using AlkaidEngine;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 设施选中效果
/// </summary>
public class FacilitySelectionEffectSystem: GameSystem
{
    private Facility _curSelected;
    private GameObject _curDummyGo;
    
    public override void Init()
    {
        base.Init();
        GameEvent.AddEventListener<Facility>(FacilityEvent.OnFacilityBuilt, OnFacilityStateChange);
    }
    
    /// <summary>
    /// 选中设施
    /// </summary>
    /// <param name="facility"></param>
    public void SelectFacility(Facility facility)
    {
        if (facility == null)
        {
            Log.Info("the selected facility is null");
            return;
        }
        GameSystemLocator.CameraSystem.MoveCamera(facility.MetaNode.transform.position);
        // Level 0 means not yet built.
        if (facility.Level == 0)
        {
            SelectUnBuiltFacility(facility);
            return;
        }
        UnSelectFacility();
        _curSelected = facility;
    }

    /// <summary>
    /// 取消选中设施
    /// </summary>
    public void UnSelectFacility()
    {
        if (_curSelected == null)
        {
            return;
        }
        //未建造的设施会新建一个虚影，取消选中时需要销毁
        if (_curSelected.Level == 0)
        {
            if (_curDummyGo != null)
            {
                GameObject.Destroy(_curDummyGo);
            }
        }
        _curSelected = null;
    }

    /// <summary>
    /// 选中未建造设施
    /// </summary>
    /// <param name="facility"></param>
    private void SelectUnBuiltFacility(Facility facility)
    {
        // Returns early when the current selection's instance config id equals this facility's id.
        if (_curSelected?.FacilityInstConfig.Id == facility.Id)
        {
            return;
        }
        // With the same base model, the existing copy moves to the new facility instead of loading
        // another one.
        if (_curSelected?.FacilityBaseInfoConfig.Id == facility.FacilityBaseInfoConfig.Id && _curDummyGo != null)
        {
            SetDummyGoPosition(_curDummyGo.transform, facility);
            _curSelected = facility;
            return;
        }
        UnSelectFacility();
        _curSelected = facility;
        // Every renderer in the loaded copy has its material replaced with the selected-flicker
        // material.
        _curDummyGo = ModuleLocator.Resource.LoadGameObject(facility.FacilityBaseInfoConfig.Model);
            
        SetDummyGoPosition(_curDummyGo.transform, facility);
        var renderers = _curDummyGo.transform.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.material = GameSystemLocator.DynamicMaterialSystem.SelectedFlickerMaterial;
        }
    }
    
    private void SetDummyGoPosition(Transform dummyRoot, Facility facility)
    {
        // Parent first, then zero the local position and rotation so the copy sits exactly at the
        // scene root.
        dummyRoot.SetParent(facility.SceneRoot.transform);
        dummyRoot.localPosition = Vector3.zero;
        dummyRoot.localRotation = Quaternion.identity;
    }
    
    private void OnFacilityStateChange(Facility facility)
    {
        if (_curSelected == null)
        {
            return;
        }
        if (_curSelected.Id == facility.Id)
        {
            if (_curDummyGo != null)
            {
                GameObject.Destroy(_curDummyGo);
                _curDummyGo = null;
            }
        }
    }
}
