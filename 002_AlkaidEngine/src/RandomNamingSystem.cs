/*
 * Splits the random-name config table into three lists (family names, female given names and male
 * given names) once, in Init. After that, each call picks a random entry from one list and returns
 * its Id. The getters only read the lists, so Init must run before GetFirstNameID or
 * GetFamilyNameID is called.
 */
using System.Collections.Generic;
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameConfig;
using GameBase;

/// <summary>
/// 随机命名系统
/// </summary>
[SystemPriority(100)]
public class RandomNamingSystem: GameSystem
{
    /// <summary>
    /// 姓 表
    /// </summary>
    private List<RandomNameConfig> _familyNameList = null;
    
    /// <summary>
    /// 女名 表
    /// </summary>
    private List<RandomNameConfig> _femaleNameList = null;
    
    /// <summary>
    /// 男名 表
    /// </summary>
    private List<RandomNameConfig> _maleNameList = null;
    
    /// <summary>
    /// 中文姓名生成 依赖3个表： 姓、男生名、女生名、
    /// </summary>
    public override void Init()
    {
        // 200 is only the starting capacity, and the lists grow past it when needed.
        _familyNameList = new List<RandomNameConfig>(200);
        _femaleNameList = new List<RandomNameConfig>(200);
        _maleNameList = new List<RandomNameConfig>(200);

        foreach (var item in Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.DataList)
        {
            // Any entry not flagged as a first name counts as a family name, whatever its gender.
            if (item.IsFirstName == false)
            {
                _familyNameList.Add(item);
            }
            else if (item.GenderType == GameConfig.GenderType.Female)
            {
                _femaleNameList.Add(item);
            }
            else
            {
                // Every first name whose gender is not Female, including any other gender value,
                // lands in the male list.
                _maleNameList.Add(item);
            }
        }
    }

    /// <summary>
    /// 随机名字
    /// </summary>
    public int GetFirstNameID(GenderType genderType)
    {
        // Any gender other than Female draws from the male list.
        if (genderType == GameConfig.GenderType.Female)
        {
            var femaleIndex = Random.GetRandom(0, _femaleNameList.Count);
            return _femaleNameList[femaleIndex].Id;
        }

        var maleIndex = Random.GetRandom(0, _maleNameList.Count);
        return _maleNameList[maleIndex].Id;
    }

    /// <summary>
    /// 随机姓氏
    /// </summary>
    /// <returns></returns>
    public int GetFamilyNameID()
    {
        var familyNameIdx = Random.GetRandom(0, _familyNameList.Count);
        return _familyNameList[familyNameIdx].Id;
    }
}
