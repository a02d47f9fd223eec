/*
 * Shows one of a facility's two configured attributes as a name, icon and formatted value, and
 * hides the widget root when that attribute's type is None. RefreshWidget reads the attribute type
 * and current value from the facility's config. It then takes the difference to the next level's
 * config row and passes everything to GetAttributeValueStr. That method shows the plain value at
 * max level or while building is locked, and a green value at level 0 for the three special types.
 * Otherwise it shows the current value followed by a green upgrade delta. Time values are divided
 * by 1000 and shown in seconds, percentages are divided by 100, and money is scaled by the
 * currency multiplier.
 */
using AlkaidEngine;
using GameConfig;
using System;
using TMPro;
using UnityEngine;

public class FacilityAttributeWidget : AttributeWidget
{
    public void RefreshWidget(Facility facility, int attributeIndex)
    {
        AttributeType type = GetAttributeType(facility, attributeIndex);
        
        if (type == AttributeType.None)
        {
            this.Root.SetActive(false);
            return;
        }
        
        this.Root.SetActive(true);
        AttributeConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.AttributeInfoTable.Get(type);
        Name.text = config.Name.Localize();
        Icon.SetSprite(config.Icon);
        var value = GetAttributeValue(facility, attributeIndex);
        var upgradeDelta = GetUpgradeDelta(facility, attributeIndex);
        Value.text = GetAttributeValueStr(facility, value, config, upgradeDelta);
    }

    private AttributeType GetAttributeType(Facility facility, int attributeIndex)
    {
        // Any index other than 1 selects the second attribute, so 0 or 3 behave like 2.
        if (attributeIndex == 1)
            return facility.FacilityBaseInfoConfig.AttributeType1;
        else
            return facility.FacilityBaseInfoConfig.AttributeType2;
    }
    
    private float GetAttributeValue(Facility facility, int attributeIndex)
    {
        if (attributeIndex == 1)
            return facility.FacilityBaseInfoConfig.AttributeValue1;
        else
            return facility.FacilityBaseInfoConfig.AttributeValue2;
    }
    
    
    private string GetAttributeValueStr(Facility facility, float value, AttributeConfig attributeConfig, float upgradeDelta = 0)
    {
        // Max-level or build-locked facilities have no upgrade to preview, so only the bare value
        // is formatted.
        if (facility.IsMaxLevel() || facility.IsBuildLocked())
        {
            if (attributeConfig.PromoteEfficiency)
                return $"{Math.Round(value / 1000, 1)}s";
            else if (attributeConfig.Percentage)
                return $"{Math.Round(value / 100, 1)}%";
            else if (attributeConfig.IsMoney)
                return $"{Mathf.RoundToInt(value * GameSystemUtils.CurrencyMultiplier)}";
            else
                return $"{Math.Round(value, 0)}";
        }
        
        // A level-0 attribute of the plain kind matches none of these branches and falls through
        // to the delta format; GetUpgradeDelta returns 0 at level 0, so it shows "value +0".
        if (facility.Level == 0)
        {
            if (attributeConfig.PromoteEfficiency)
                return $"<color=#29f855>{Math.Round(value / 1000, 1)}s</color>";
            else if (attributeConfig.Percentage)
                return $"<color=#29f855>{Math.Round(value / 100, 1)}%</color>";
            else if (attributeConfig.IsMoney)
                return $"<color=#29f855>{Mathf.RoundToInt(value * GameSystemUtils.CurrencyMultiplier)}</color>";
        }
        
        if (attributeConfig.PromoteEfficiency)
            return $"{Math.Round(value / 1000, 1)} <color=#29f855>-{Math.Round(upgradeDelta / 1000, 1)}s</color>";//服务时间
        else if (attributeConfig.Percentage)
        {
            // A negative delta already carries its own minus sign, so "+" is added only otherwise.
            // The delta is rounded to a whole percent using Math.Round's to-even rule: a value of
            // 1250 with a delta of 250 gives "12.5% +2%".
            if (upgradeDelta >= 0)
                return $"{Math.Round(value / 100, 1)}% <color=#29f855>+{Math.Round(upgradeDelta / 100)}%</color>";
            else
                return $"{Math.Round(value / 100, 1)}% <color=#29f855>{Math.Round(upgradeDelta / 100)}%</color>";// + 和 - 问题
        }
        else if (attributeConfig.IsMoney)
            return $"{Mathf.RoundToInt(value * GameSystemUtils.CurrencyMultiplier)}<color=#29f855>+{Mathf.RoundToInt(upgradeDelta * GameSystemUtils.CurrencyMultiplier)}</color>"; //金额
        else
            return $"{Mathf.RoundToInt(value)} <color=#29f855>+{Mathf.RoundToInt(upgradeDelta)}</color>";


    }

    private float GetUpgradeDelta(Facility facility, int attributeIndex)
    {
        var delta = 0f;

        // Unbuilt and max-level facilities report no delta, which matches the two early-return
        // cases of the formatter.
        if (facility.Level == 0 || facility.IsMaxLevel())
            return delta;

        // The next level's row is looked up by the same base ID and Level + 1; if no row is found,
        // the delta is 0.
        var nextLevelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.Get(facility.FacilityInstConfig.FacilityBaseID, facility.Level + 1);

        if (nextLevelConfig == null)
            return delta;
        // Example: AttributeValue1 is 300 now and 350 at the next level, so the delta is 50.
        if (attributeIndex == 1)
            return nextLevelConfig.AttributeValue1 - facility.FacilityBaseInfoConfig.AttributeValue1;
        else
            return nextLevelConfig.AttributeValue2 - facility.FacilityBaseInfoConfig.AttributeValue2;
    }
}
