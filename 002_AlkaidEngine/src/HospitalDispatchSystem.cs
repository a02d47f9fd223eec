/*
 * Indexes hospital zones by (subdistrict, function) and by (subdistrict, zone type), answers
 * patient routing queries against those indexes, and moves waiting patients between zones of the
 * same type to even out queues. RegisterZone fills both dictionaries. OnGameStart sorts each list,
 * so picks of the first element and tie-breaks follow Zone's own ordering. OnWillChangeMap empties
 * everything, including the set of active function types, before the next map registers its zones.
 * Routing methods filter a bucket for usable zones, fall back to subdistrict 1 when the patient's
 * own subdistrict has none, and then choose among the zones by patient count.
 */
using GameBase;
using GameConfig;
using System;
using System.Collections.Generic;
using AlkaidEngine;
using UnityEngine;

public class HospitalDispatchSystem : GameSystem
{
    /// <summary>
    /// Each zone appears once per subdistrict it covers and per default function it lists, so one
    /// zone can sit in several buckets.
    /// </summary>
    private Dictionary<(int subdistrict, ZoneFunctionType function), List<Zone>> _zoneDicByFunctionType = new();
    private Dictionary<(int subdistrict, ZoneType zoneType), List<Zone>> _zoneDicByZoneType = new();
    
    /// <summary>
    /// Function types unlocked so far; Illness reads this set through IsZoneFunctionTypeActive to
    /// decide whether every diagnosis and treatment step has a place to run.
    /// </summary>
    private HashSet<ZoneFunctionType> _activeFunctionTypeSet = new();
    
    /// <summary>
    /// Only the reset and sort handlers are attached here; the dictionaries come from field
    /// initialisers and are filled through RegisterZone.
    /// </summary>
    public override void Init()
    {
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
    }
    
    /// <summary>
    /// Adds the zone to both indexes under every subdistrict it covers. Example: a zone in
    /// subdistricts 1 and 2 with default functions A and B ends up in four function buckets and two
    /// zone-type buckets. There is no duplicate check, so registering the same zone twice puts it
    /// in each bucket twice.
    /// </summary>
    public void RegisterZone(Zone zone)
    {
        foreach (var subDistrict in zone.SubDistricts)
        {
            foreach (var functionType in zone.ZoneInstConfig.DefaultFunctions)
            {
                var key = (subDistrict, functionType);
                
                // Buckets are created lazily, so a missing key later means no zone was ever
                // registered for it.
                if (!_zoneDicByFunctionType.TryGetValue(key, out var list))
                {
                    list = new List<Zone>();
                    _zoneDicByFunctionType[key] = list;
                }
                
                list.Add(zone);
            }
            
            var zoneKey = (subDistrict, zone.ZoneBaseInfo.ZoneType);
            
            if (!_zoneDicByZoneType.TryGetValue(zoneKey, out var zoneList))
            {
                zoneList = new List<Zone>();
                _zoneDicByZoneType[zoneKey] = zoneList;
            }
            
            zoneList.Add(zone);
        }
    }

    /// <summary>
    /// A repeated type returns before the event. NewFunctionAvailable therefore fires at most once
    /// per type per map, and only while the world state is InGame.
    /// </summary>
    public void RegisterActiveZoneFunctionType(ZoneFunctionType functionType)
    {
        if (_activeFunctionTypeSet.Contains(functionType)) return;
        _activeFunctionTypeSet.Add(functionType);
        
        //玩家游戏内解锁则发送功能解锁通知事件
        if (SimulateDirector.Instance.WorldState == SimulateWorldState.InGame)
        {
            GameEvent.Send(HospitalEvent.NewFunctionAvailable);
        }
    }

    public bool IsZoneFunctionTypeActive(ZoneFunctionType functionType)
    {
        return _activeFunctionTypeSet.Contains(functionType);
    }
    
    #region 动态平衡科室负载
    /// 负载平衡逻辑
    public void DynamicBalanceZoneLoadCount((int subdistrict, ZoneType zoneType) zoneKey)
    {
        // 不需要处理的分区类型类型
        if (zoneKey.zoneType != ZoneType.GPClinic //门诊诊断
            && zoneKey.zoneType != ZoneType.Inpatient_Diagnosis_Treatment //住院诊断
            && zoneKey.zoneType != ZoneType.TreatmentRoom) //治疗中心
            return;
        
        //找出没有被建造的可用科室
        var availableZoneList = GetAvailableZonesByZoneType(zoneKey);
        
        // Balancing needs a donor and a receiver, so fewer than two usable zones of this type in
        // this subdistrict ends the pass.
        if (availableZoneList.Count <= 1) return;
        
        //计算平均负载数量
        var averagePatient = GetAveragePatientCount(availableZoneList);

        Log.Info($"平均人数{averagePatient}");
        
        //小于1的情况
        if(averagePatient < 1) return;
        
        //分类出 小于或等于平均数量 和 大于平均数量的科室
        
        CategorizeZonesByPatientCount(availableZoneList, averagePatient, out var zonesWithLessPatients,
            out var zoneWithMorePatients);
        
        //负载平衡主逻辑
        /// 1 从科室的等待队列尾端取出患者 2 放入小于平均数量的科室的等待队列头部
        ExecuteZoneLoadBalance(averagePatient, zonesWithLessPatients, zoneWithMorePatients);
        
    }

    public void DynamicBalanceZoneLoadCount(Zone zone)
    {
        // 不需要处理的分区类型类型
        if (zone.ZoneBaseInfo.ZoneType != ZoneType.GPClinic &&
            zone.ZoneBaseInfo.ZoneType != ZoneType.Inpatient_Diagnosis_Treatment &&
            zone.ZoneBaseInfo.ZoneType != ZoneType.TreatmentRoom)
            return;
        
        // Only the zone's first subdistrict is used to find siblings, even if the zone spans
        // several.
        var zoneKey = (zone.SubDistricts[0], zone.ZoneBaseInfo.ZoneType);
        
        // An empty queue has nothing to hand out; this guard also means the tail entry read in
        // ExecuteZoneLoadBalance always exists on the first move.
        if (zone.PatientWaitingLine.Count == 0)
            return;
        
        //找出没有被建造的可用科室
        var availableZoneList = GetAvailableZonesByZoneType(zoneKey, zone);
        
        // A zone with no usable sibling keeps its patients.
        if (availableZoneList.Count <= 0) return;
        
        //计算平均负载数量
        var averagePatient = GetAveragePatientCount(availableZoneList, zone);
        
        //分类出 小于或等于平均数量 和 大于平均数量的科室
        
        CategorizeZonesByPatientCount(availableZoneList, averagePatient, out var zonesWithLessPatients,
            out _);
        
        //负载平衡主逻辑
        /// 从option数量从科室的等待队列尾端取出患者 option数量 = abs(averagePatient - 科室人数)
        ExecuteZoneLoadBalance(averagePatient, zonesWithLessPatients, zone);
    }
    
    
    #endregion
    
    #region 搜寻科室
    //寻找可用科室的方法
    public Zone GetToiletZone(int subdistrict)
    {
        // Returns the first toilet zone in the bucket without checking lock or build state, or
        // null when the subdistrict has none.
        var queryKey = (subdistrict, ZoneFunctionType.RelieveOneself);
        if (_zoneDicByFunctionType.TryGetValue(queryKey, out var allZoneList))
        {
            return allZoneList[0];
        }

        return null;
    }
    
    //按科室类型寻找可用科室的方法（用于迁移检查病号到最近可用科室）
    public Zone GetAvailableZoneByZoneType((int subdistrict, ZoneType zoneType) zoneKey)
    {
        // Picks the first usable zone in bucket order rather than the least loaded one; null when
        // none qualifies.
        var availableZoneList = GetAvailableZonesByZoneType(zoneKey);
        
        if (availableZoneList.Count == 0)
            return null;
        
        return availableZoneList[0];
    }
    
    //用于病号寻找 登记区的可用科室
    public (ZoneFunctionType, Zone) GetRegistrationZone(Patient patient)
    {
        // Triage lookup takes the first zone in the bucket with no availability filter. The
        // function type is returned even when the zone is null, so callers always know which step
        // was queried.
        var queryKey = (patient.Subdistrict, ZoneFunctionType.Triage);
        if (_zoneDicByFunctionType.TryGetValue(queryKey, out var allZoneList))
        {
            return (ZoneFunctionType.Triage, allZoneList[0]);
        }

        return (ZoneFunctionType.Triage, null);
    }
    
    //用于病号寻找 体检区的可用科室
    public (ZoneFunctionType, Zone) GetPhysicalExamZone(Patient patient)
    {
        // Only the first physical-exam method decides which function bucket is searched; all
        // methods are then required by FilterListByDTMethodList.
        var functionType = patient.Illness.Config.PhysicalExamMethod[0].DependencyFunction;
        var queryKey = (patient.Subdistrict, functionType);
        
        return GetPhysicalExamZone(patient, functionType, queryKey);
    }

    //循环调用方法
    private (ZoneFunctionType, Zone) GetPhysicalExamZone(Patient patient,  ZoneFunctionType functionType, (int subdistrict, ZoneFunctionType functionType) queryKey)
    {
        
        // 获取该科室的所有科室
        var availableZoneWithFunctionList = GetAvailableZonesByFunction(queryKey);

        // 如果不存在科室，则寻找其他区域的科室
        if (availableZoneWithFunctionList.Count == 0)
        {
            // The fallback to subdistrict 1 happens at most once: the recursive call already has
            // subdistrict 1, so it cannot recurse again.
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetPhysicalExamZone(patient, functionType, queryKey);
            }
            
            // At subdistrict 1 with nothing usable, the first zone in the bucket is returned
            // regardless of its state, or null if the bucket does not exist.
            return (functionType, GetFirstZoneByFunctionType(queryKey));
        }

        // 如果存在科室，则在这些科室中找出符合访问条件的科室
        var availableZoneByDTType = FilterListByDTMethodList(availableZoneWithFunctionList, patient.Illness.Config.PhysicalExamMethod);

        // 如果没有科室符合访问条件，则表明病号不符合工作资质，需要寻找其他区域科室
        if (availableZoneByDTType.Count == 0)
        {
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetPhysicalExamZone(patient, functionType, queryKey);
            }
            
            // When usable zones exist but none supports every exam method, the first usable zone
            // is returned anyway.
            return (functionType, availableZoneWithFunctionList[0]);
        }

        // 如果有多个，则评定最佳科室
        availableZoneByDTType.Reverse();

        // The filter built its list back to front, so the Reverse above restores bucket order
        // before the least-patient pick, and ties go to the earliest zone.
        return (functionType, GetTheLestPatientZone(availableZoneByDTType));
    }
    
    //用于病号寻找 检查区的可用科室
    public (ZoneFunctionType, Zone) GetMedicalTestZone(Patient patient)
    {
        // GetPendingMedicalTestType selects the bucket searched, and the same type must then
        // appear in a zone's current FunctionTypes.
        var functionType = patient.GetPendingMedicalTestType();
        var queryKey = (patient.Subdistrict, functionType);

        return GetMedicalTestZone(functionType, queryKey);
    }

    //调用递归方法
    private (ZoneFunctionType, Zone) GetMedicalTestZone(ZoneFunctionType functionType, (int subdistrict, ZoneFunctionType functionType) queryKey)
    {
        // 获取该科室的所有科室
        var availableZoneList = GetAvailableZonesByFunction(queryKey);
        
        // 如果不存在科室，则寻找其他区域的科室
        if (availableZoneList.Count == 0)
        {
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetMedicalTestZone(functionType, queryKey);
            }
            
            return (functionType, GetFirstZoneByFunctionType(queryKey));
        }
        
        // 如果存在科室，则在这些科室中找出符合访问条件的科室
        var availableZoneByDTType = FilterListByDTMethodType(availableZoneList, functionType);

        // 如果没有科室符合访问条件，则表明病号不符合工作资质，需要寻找其他区域科室
        if (availableZoneByDTType.Count == 0)
        {
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetMedicalTestZone(functionType, queryKey);
            }
            
            // Unlike the exam path, this fallback picks the least loaded usable zone instead of
            // the first. In the normal case below, the filtered list is still in reverse bucket
            // order, so the later zone wins among equally loaded ones.
            return (functionType, GetTheLestPatientZone(availableZoneList));
        }

        // 如果有多个，则评定最佳科室
        
        return (functionType, GetTheHighestLevelAndLeastPatientZone(availableZoneByDTType));
    }
    
    //用于病号寻找 治疗区的可用科室
    public (ZoneFunctionType, Zone) GetMedicalTreatmentZone(Patient patient)
    {
        // Treatment routing follows the same two-stage fallback as medical tests, keyed by the
        // pending treatment type.
        var functionType = patient.GetPendingMedicalTreatmentType();
        var queryKey = (patient.Subdistrict, functionType);

        return GetMedicalTreatmentZone(functionType, queryKey);
    }
    
    //调用递归方法
    private (ZoneFunctionType, Zone) GetMedicalTreatmentZone(ZoneFunctionType functionType, (int subdistrict, ZoneFunctionType functionType) queryKey)
    {
        var availableZoneList = GetAvailableZonesByFunction(queryKey);
        if (availableZoneList.Count == 0)
        {
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetMedicalTreatmentZone(functionType, queryKey);
            }

            return (functionType, GetFirstZoneByFunctionType(queryKey));
        }

        var availableZoneByDTType = FilterListByDTMethodType(availableZoneList, functionType);

        if (availableZoneByDTType.Count == 0)
        {
            if (queryKey.subdistrict != 1)
            {
                queryKey = (1, functionType);
                return GetMedicalTreatmentZone(functionType, queryKey);
            }

            return (functionType, GetTheLestPatientZone(availableZoneList));
        }

        // The filtered list is in reverse bucket order here, so among equally loaded zones the
        // later one in the bucket is chosen.
        return (functionType, GetTheHighestLevelAndLeastPatientZone(availableZoneByDTType));
    }
    #endregion
    
    #region 线性寻找方法
    
    //寻找人数最少的科室
    private Zone GetTheHighestLevelAndLeastPatientZone(List<Zone> zoneList)
    {
        // Selects by GetTotalPatientsInZone alone, and the strict comparison keeps the first of
        // equally loaded zones. An empty list makes zoneList[0] throw, so callers pass non-empty
        // lists.
        var minCount = int.MaxValue;
        var index = 0;
        for (var i = 0; i < zoneList.Count; i++)
        {
            var cur = zoneList[i].GetTotalPatientsInZone();
            if (cur >= minCount) continue;
            
            minCount = cur;
            index = i;
            
        }
        return zoneList[index];
    }
    
    //寻找等级最低且人数最少的科室
    private Zone GetTheLowestLevelAndLeastPatientZone(List<Zone> zoneList)
    {
        // Level takes precedence, and patient count only breaks ties between equal levels.
        // Example: levels 2, 1, 1 with totals 0, 5, 3 pick the third zone.
        var minLevel = int.MaxValue;
        var minCount = int.MaxValue;
        var index = 0;
        for (var i = 0; i < zoneList.Count; i++)
        {
            var curZone = zoneList[i];
            var curCount = curZone.GetTotalPatientsInZone();
            if (curZone.Level < minLevel)
            {
                minLevel = curZone.Level;
                index = i;
                minCount = curCount;
            }
            else if (curZone.Level == minLevel && curCount < minCount)
            {
                minCount = curCount;
                index = i;
            }
        }
        return zoneList[index];
    }

    //寻找等级最高科室
    private Zone GetTheHighestLevelZone(List<Zone> zoneList)
    {
        var index = 0;
        // Because the maximum starts at 0, a list whose levels are all 0 or below returns its
        // first zone; a later zone with an equal level never replaces an earlier one.
        var maxLevel = 0;
        for (var i = 0; i < zoneList.Count; i++)
        {
            var curZone = zoneList[i];
            if (curZone.Level <= maxLevel) continue;
            maxLevel = curZone.Level;
            index = i;
        }

        return zoneList[index];
    }
    
    //寻找人数最少的科室
    private Zone GetTheLestPatientZone(List<Zone> zoneList)
    {
        // Same rule as GetTheHighestLevelAndLeastPatientZone: fewest total patients, with the
        // first one winning ties.
        var minCount = int.MaxValue;
        var index = 0;
        for (var i = 0; i < zoneList.Count; i++)
        {
            var cur = zoneList[i].GetTotalPatientsInZone();
            if (cur >= minCount) continue;
            
            minCount = cur;
            index = i;
            
        }
        return zoneList[index];
    }

    //寻找带有对应诊断机制的科室
    private List<Zone> FilterListByDTMethodList(List<Zone> zoneList, List<DTMethod> methods)
    {
        // A zone is kept only if it has a validated node for every method's dependency function,
        // so an empty method list keeps every zone. Walking from the end yields the result in
        // reverse order.
        var list = new List<Zone>();
        for (var i = zoneList.Count - 1; i >= 0; i--)
        {
            var curZone = zoneList[i];
            var isValid = true;
            for (var j = 0; j < methods.Count; j++)
            {
                if (curZone.GetValidateDTNodeByType(methods[j].DependencyFunction) == null)
                {
                    isValid = false;
                }
            }

            if (isValid)
            {
                list.Add(curZone);
            }
        }

        return list;
    }

    //寻找带有对应诊断机制的科室
    private List<Zone> FilterListByDTMethodType(List<Zone> zoneList, ZoneFunctionType functionType)
    {
        // Tests the zone's current FunctionTypes, which need not match the default functions it
        // was indexed under. The output is again in reverse order.
        var list = new List<Zone>();
        for (var i = zoneList.Count - 1; i >= 0; i--)
        {
            var curZone = zoneList[i];
            if (curZone.FunctionTypes.Contains(functionType))
            {
                list.Add(curZone);
            }
        }

        return list;
    }
    
    private Zone GetFirstZoneByFunctionType((int subdistrict, ZoneFunctionType functionType) queryKey)
    {
        if (_zoneDicByFunctionType.TryGetValue(queryKey, out var zoneList))
        {
            return zoneList[0];
        }
        
        return null;
    }
    
    /// <summary>
    /// A usable zone has state E_Unlocked and a nonzero GetQueueingEnabledDCount. A missing key
    /// returns a fresh empty list, never null.
    /// </summary>
    public List<Zone> GetAvailableZonesByFunction((int subdistrict, ZoneFunctionType functionType) zoneKey)
    {
        if (!_zoneDicByFunctionType.TryGetValue(zoneKey, out var zoneList))
        {
            return new List<Zone>();
        }
        
        var availableZones = new List<Zone>();

        for (var i = 0; i < zoneList.Count; i++)
        {
            var zone = zoneList[i];

            if (zone.ZoneState != ZoneState.E_Unlocked ||
                zone.GetQueueingEnabledDCount() == 0) continue;
            
            //科室可用
            availableZones.Add(zone);
        }
        
        return availableZones;
    }
    
    //寻找可用科室的方法
    private List<Zone> GetAvailableZonesByZoneType((int subdistrict, ZoneType zoneType) zoneKey, Zone excludeZone = null)
    {
        // Filters the type bucket. It skips locked or building zones, diagnosis/treatment zones
        // with no queueing-enabled slot, and excludeZone, which is compared by reference.
        var availableZones = new List<Zone>();
        if (!_zoneDicByZoneType.TryGetValue(zoneKey, out var zoneList))
        {
            return availableZones;
        }

        for (var i = 0; i < zoneList.Count; i++)
        {
            var zone = zoneList[i];
            if (!zone.IsUnlocked() || zone.IsInBuilding())
                continue;

            //不应该有死锁
            if (zone.IsDTZone() && zone.GetQueueingEnabledDCount() == 0)
                continue;

            if (zone == excludeZone) continue;
            
            //可用科室
            availableZones.Add(zone);
        }
        return availableZones;
    }
    
    #endregion

    #region 负载均衡辅助函数
    
    //计算平均负载数量
    private int GetAveragePatientCount(List<Zone> zoneList,Zone extraZone = null )
    {
        var totalPatient = 0;
        var zoneCount = zoneList.Count;
        for (var i = 0; i < zoneCount; i++)
        {
            totalPatient += zoneList[i].PatientWaitingLine.Count;
        }

        totalPatient += extraZone != null ? extraZone.PatientWaitingLine.Count : 0;
        
        Log.Info($"总人数{totalPatient}");

        // The +1 is applied before truncation, and the divisor counts only zoneList, not
        // extraZone. Example: 6 patients over 2 zones give (int)(3 + 1) = 4. Both callers reach
        // this only with a non-empty list.
        return (int)(totalPatient / (float)zoneCount + 1);
    }
    
    //分开两个区间 小于或等于平均数量 和 大于平均数量的科室
    private void CategorizeZonesByPatientCount(List<Zone> availableZoneList, int averagePatient,
        out List<Zone> zonesWithLessPatients, out List<Zone> zoneWithMorePatients)
    {
        // Zones exactly at the average count as receivers.
        zonesWithLessPatients = new List<Zone>();
        zoneWithMorePatients = new();
        int availableZoneCount = availableZoneList.Count;
        for (int i = 0; i < availableZoneCount; i++)
        {
            if (availableZoneList[i].PatientWaitingLine.Count <= averagePatient)
            {
                zonesWithLessPatients.Add(availableZoneList[i]);
            }
            else if(availableZoneList[i].PatientWaitingLine.Count > averagePatient)
            {
                zoneWithMorePatients.Add(availableZoneList[i]);
            }
        }
    }

    //执行负载均衡逻辑
    private void ExecuteZoneLoadBalance(int averagePatient, List<Zone> zonesWithLessPatients, List<Zone> zoneWithMorePatients)
    {
        // Each receiver starts with a budget equal to the average and pulls from each donor only
        // that donor's surplus above the average. Donors are visited in list order, so earlier
        // ones are drained first.
        for (int i = 0; i < zonesWithLessPatients.Count; i++)
        {
            var lessPatientZone = zonesWithLessPatients[i];
            var maxOutOptionCount = averagePatient;
            for (var j = 0; j < zoneWithMorePatients.Count; j++)
            {
                var morePatientZone = zoneWithMorePatients[j];
                var availablePatientCount = Math.Min(maxOutOptionCount, morePatientZone.PatientWaitingLine.Count - averagePatient);
                for (var k = 0; k < availablePatientCount; k++)
                {
                    // Taking the last entry leaves the front of the donor's queue in place.
                    var patient = morePatientZone.PatientWaitingLine[^1];
                    
                    //移除后再添加 则会移除注册的事件
                    morePatientZone.RemovePatientBecauseDynamicBalance(patient);
                    lessPatientZone.AddPatientBecauseDynamicBalance(patient);
                    maxOutOptionCount--;
                }
                if(maxOutOptionCount <= 0) break;
            }
        }
    }
    
    private void ExecuteZoneLoadBalance(int averagePatient, List<Zone> zonesWithLessPatients, Zone outPutZone)
    {
        // The budget is the donor's whole line, so the donor can be emptied. Each receiver takes
        // the gap between its line and the average.
        var maxOutOptionCount = outPutZone.PatientWaitingLine.Count;
        for (var i = 0; i < zonesWithLessPatients.Count; i++)
        {
            var lessPatientZone = zonesWithLessPatients[i];
            
            var availablePatientCount = Math.Min(maxOutOptionCount, Math.Abs(averagePatient - lessPatientZone.PatientWaitingLine.Count)); 
            // A receiver already at the average still gets one patient. The budget check after
            // each receiver stops the loop once the donor's line is used up.
            availablePatientCount = Math.Max(availablePatientCount, 1);
            for (var k = 0; k < availablePatientCount; k++)
            {
                var patient = outPutZone.PatientWaitingLine[^1];
                    
                //移除后再添加 则会移除注册的事件
                outPutZone.RemovePatientBecauseDynamicBalance(patient);
                lessPatientZone.AddPatientBecauseDynamicBalance(patient);
                maxOutOptionCount--;
            }
            if(maxOutOptionCount <= 0) break;
        }
    }
    #endregion
    
    #region 功能区搜寻
    //全局范围科室寻找方式
    public List<Zone> GetAllZonesInHospitalByFunction((int subdistrict, ZoneFunctionType functionType) queryKey)
    {
        // ReSharper disable once InvertIf
        if (_zoneDicByFunctionType.TryGetValue(queryKey, out var allZoneList))
        {
            // Returns the stored bucket itself, so changes by the caller alter the index; null
            // when nothing was registered.
            return allZoneList;
        }
        return null;
    }
    
    //寻找可用科室的方法
    public Zone GetZoneByFunction((int subdistrict, ZoneFunctionType functionType) functionKey)
    {
        // Prefers the first unlocked zone that is not being built and falls back to the first zone
        // in the bucket. Returns null only when the key was never registered.
        if (!_zoneDicByFunctionType.TryGetValue(functionKey, out var availableZoneList))
        {
            return null;
        }

        for (var i = 0; i < availableZoneList.Count; i++)
        {
            if (availableZoneList[i].IsUnlocked() && !availableZoneList[i].IsInBuilding())
            {
                return availableZoneList[i];
            }
        }

        return availableZoneList[0];
    }

    /// <summary>
    /// Always reads subdistrict 1 and appends matches to result without clearing it, so the caller
    /// owns and resets the list; in only stops the reference from being reassigned.
    /// </summary>
    public void GetZonesByFunctionAndState(ZoneType zoneType, ZoneState state, in List<Zone> result)
    {
        if (!_zoneDicByZoneType.TryGetValue((1, zoneType), out var zoneList))
        {
            return;
        }

        for (var i = 0; i < zoneList.Count; i++)
        {
            if (zoneList[i].ZoneState == state)
            {
                result.Add(zoneList[i]);
            }
        }
    }
    
    #endregion

    private void OnWillChangeMap(int mapId)
    {
        // The active set is cleared too, so function types must be registered again for the next
        // map, and NewFunctionAvailable fires again only if that happens while in game.
        _zoneDicByFunctionType.Clear();
        _zoneDicByZoneType.Clear();
        _activeFunctionTypeSet.Clear();
    }

    private void OnGameStart()
    {
        // List.Sort uses Zone's default comparison. After this, every [0] pick and tie-break
        // follows that order rather than the order of registration.
        foreach (var (key, list) in _zoneDicByFunctionType)
        {
            list.Sort();
        }
        
        foreach (var (key, list) in _zoneDicByZoneType)
        {
            list.Sort();
        }
    }
}
