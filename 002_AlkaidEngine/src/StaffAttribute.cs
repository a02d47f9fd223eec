/*
 * Fills an attribute row (icon, optional name and value text) for one of a staff's two training
 * attributes; attributeIndex 1 picks the first and any other index the second. The current value
 * comes from the training config scaled by the training count. A preview gain for the given
 * operation is computed and appended as green rich text. When the slot has no attribute type, the
 * row root is hidden.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameConfig;
using UnityEngine;

public class StaffAttribute : AttributeWidget
{
    public void RefreshWidget(Staff staff, int attributeIndex, StaffOperateType opType)
    {
        var attributeType = GetAttributeType(staff, attributeIndex);
        if (attributeType == AttributeType.None)
        {
            Root.SetActive(false);
            return;
        }
        else
        {
            SetRootActive(true);
        }

        var attributeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.AttributeInfoTable.Get(attributeType);
        
        // Name can be left unbound by the hosting view, so it is only set when present.
        if(Name!=null)
            Name.text = attributeConfig.Name.Localize();
        Icon.SetSprite(attributeConfig.Icon, true);

        var value = GetAttributeValue(staff, attributeIndex);
        var delta = GetAttributeDelta(staff, attributeIndex, opType);
        Value.text = GetAttributeValueStr(staff,value,attributeConfig,delta);
    }

    private AttributeType GetAttributeType(Staff staff, int attributeIndex)
    {
        if (attributeIndex == 1)
            return staff.TrainingConfig.AttributeType1;

        return staff.TrainingConfig.AttributeType2;
    }

    /// <summary>
    /// The value grows linearly with training, e.g. InitValue1 10, Delta1 2 and 3 trainings give
    /// 16.
    /// </summary>
    private float GetAttributeValue(Staff staff, int attributeIndex)
    {
        if (attributeIndex == 1)
        {
            return staff.TrainingConfig.InitValue1 + staff.TrainingConfig.Delta1 * staff.TrainingTimes;
        }

        return staff.TrainingConfig.InitValue2 + staff.TrainingConfig.Delta2 * staff.TrainingTimes;
    }

    /// <summary>
    /// Returns the gain to preview. It is zero for an unhired staff (level 0), at max level, for
    /// any other operation, and when the next level's config is missing. For Promote it is the next
    /// level's base value minus the current value, e.g. 20 - 16 = 4. For Training it is one more
    /// step of the per-training delta.
    /// </summary>
    private float GetAttributeDelta(Staff staff, int attributeIndex, StaffOperateType opType)
    {
        float delta = 0f;

        if (staff.Level == 0)
            return delta;
        
        //满级不显示delta
        if (opType == StaffOperateType.MaxLevel)
            return delta;

        if(opType == StaffOperateType.Promote)
        {
            var trainingConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTrainingInfoTable.Get(staff.TrainingID, staff.Level+1);

            if (trainingConfig == null)
                return delta;

            if (attributeIndex == 1)
                return trainingConfig.InitValue1 - GetAttributeValue(staff,1);

            return trainingConfig.InitValue2 - GetAttributeValue(staff,2);
        }

        if(opType == StaffOperateType.Training)
        {
            if (attributeIndex == 1)
                return staff.TrainingConfig.Delta1;

            return staff.TrainingConfig.Delta2;
        }

        return delta;
    }

    /// <summary>
    /// With no gain to show, or at max level, only the value is printed. Otherwise the gain is
    /// appended in a colored span that is larger when the staff's current operate type is Promote.
    /// PromoteEfficiency values get an "s" suffix and a minus sign. Percentage values are divided
    /// by 100, e.g. 1550 shows as "15.5%".
    /// </summary>
    private string GetAttributeValueStr(Staff staff, float value,GameConfig.AttributeConfig attributeConfig, float upgradeDelta = 0f)
    {
        if (staff.IsMaxLevel() || Mathf.Approximately(upgradeDelta,0f))
        {
            if (attributeConfig.PromoteEfficiency)
            {
                return $"{value}s";
            }

            if (attributeConfig.Percentage)
            {
                return $"{value / 100f}%";
            }

            return value.ToString();
        }

        if (attributeConfig.PromoteEfficiency)
        {
            if(staff.GetOperateType() == StaffOperateType.Promote)
                return $"{value} <color=#28F754><size=45> -{upgradeDelta}s</size></color>s";
            else
                return $"{value} <color=#28F754><size=30.6> -{upgradeDelta}s</size></color>s";
        }

        if (attributeConfig.Percentage)
        {
            if (staff.GetOperateType() == StaffOperateType.Promote)
                return $"{value /100f}% <color=#28F754><size=45> +{upgradeDelta / 100f}%</size></color>";
            else
                return $"{value / 100f}% <color=#28F754><size=30.6> +{upgradeDelta / 100f}%</size></color>";
        }

        if (staff.GetOperateType() == StaffOperateType.Promote)
            return $"{value} <color=#28F754><size=45> +{upgradeDelta}</size></color>";
        else
            return $"{value} <color=#28F754><size=30.6> +{upgradeDelta}</size></color>";
    }
}
