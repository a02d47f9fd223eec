/*
 * Creates, under a root tagged FactoryMetaRoot that carries a SimulationWorldMeta, one district
 * node whose private child list holds seven zone nodes. It also creates one spawn point, two rows
 * of waiting points, a hospital sign and a piggy bank. Zone builds each zone's collider, helper
 * transforms, facility nodes, staff nodes, and one function node per default function. It reads
 * facilities and functions from ConfigProvider's tables, so those tables must be loaded before
 * Build runs. Go places every object by world position, and Set writes private serialized fields
 * by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using GameConfig;
using TMPro;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Builds the GameObjects that the map-1 scene would hold, for the game's own world build to find: the
    /// district root 901101 with the zones 401101 (triage), 101101 and 101102 (GP clinics), 301101 (pharmacy), 302101, 501101
    /// (toilets) and 501301 (janitor's closet, whose trash bin's clean area covers the hospital), their facilities,
    /// staff and service nodes, the patient spawn and waiting points, the landmark sign and the piggy bank.
    /// </summary>
    public static class TestWorld
    {
        /// <summary>
        /// Must run before the game's world build searches the scene, since that build finds these
        /// objects instead of loading a map-1 scene.
        /// </summary>
        public static void Build()
        {
            var root = Go("FactoryMetaRoot", null, Vector3.zero);
            root.tag = "FactoryMetaRoot";
            var meta = root.AddComponent<SimulationWorldMeta>();
            meta.SceneCenterGo = Go("SceneCenter", root.transform, Vector3.zero);

            // The zones sit in a row before the scene camera (at the origin, looking along +z), so a click finds each.
            var district = Zone(root.transform, 901101, new Vector3(0, 0, 20), 90f);
            // Zones are 8 units wide and 10 apart, so their colliders leave 2-unit gaps. In the
            // tuples, only the first triage nurse starts recruited.
            var zones = new List<FactoryNode>
            {
                Zone(district.transform, 401101, new Vector3(-30, 0, 20), 8f, (StaffType.TriageNurse, true), (StaffType.TriageNurse, false)),
                Zone(district.transform, 101101, new Vector3(-20, 0, 20), 8f, (StaffType.Doctor, false), (StaffType.Doctor, false)),
                Zone(district.transform, 101102, new Vector3(-10, 0, 20), 8f, (StaffType.Doctor, false)),
                Zone(district.transform, 301101, new Vector3(0, 0, 20), 8f, (StaffType.TreatmentNurse, false)),
                Zone(district.transform, 302101, new Vector3(10, 0, 20), 8f, (StaffType.TreatmentNurse, false)),
                Zone(district.transform, 501101, new Vector3(20, 0, 20), 8f, (StaffType.Cleaner, false)),
                Zone(district.transform, 501301, new Vector3(30, 0, 20), 8f, (StaffType.Cleaner, false)),
            };
            // The district's children are the seven zones, and the meta's node list holds only the
            // district.
            Set(district, "_children", zones);
            Set(meta, "_nodes", new List<FactoryNode> { district });

            // One spawn transform for subdistrict 1, at z = -30.
            meta.SpawnPointList = new List<SpawnPointInfo>
            {
                new SpawnPointInfo { SubdistrictID = 1, SpawnPosList = new List<Transform> { Go("Spawn", root.transform, new Vector3(0, 0, -30)).transform } },
            };
            meta.PatientWaitingPoint = new List<PatientWaitingPoint>
            {
                new PatientWaitingPoint
                {
                    // Two layers of four points each. x = i*2-4 gives -4, -2, 0 and 2, and z is
                    // -10 for layer 0 and -12 for layer 1.
                    SubdistrictID = 1,
                    WaitingPointInfoList = Enumerable.Range(0, 2).Select(layer => new WaitingPointInfo
                    {
                        Layer = layer,
                        WaitingPointList = Enumerable.Range(0, 4).Select(i => new WaitingPoint
                        {
                            WaitingTransform = Go("Waiting", root.transform, new Vector3(i * 2 - 4, 0, -10 - layer * 2)).transform,
                        }).ToList(),
                    }).ToList(),
                },
            };

            // Go sets world position, so the sign sits at the world origin even though its
            // LandMark parent is at z = -20.
            var sign = Go("HospitalName", Go("LandMark", null, new Vector3(0, 0, -20)).transform, Vector3.zero);
            sign.AddComponent<TextMeshPro>();
            sign.AddComponent<HospitalNameBridge>();

            // Inactive while its serialized fields are set, so that its Awake finds them.
            var piggy = new GameObject("PiggyBank");
            piggy.SetActive(false);
            piggy.transform.position = new Vector3(-6, 0, -12);
            // The layers "PiggyBank", "Zone" and "Ignore Raycast" are looked up by name.
            piggy.layer = LayerMask.NameToLayer("PiggyBank");
            piggy.AddComponent<BoxCollider>();
            var trigger = piggy.AddComponent<PiggyBankTrigger>();
            Set(trigger, "_clickEffect", Go("ClickEffect", piggy.transform, piggy.transform.position));
            Set(trigger, "_jumpEffect", Go("JumpEffect", piggy.transform, piggy.transform.position));
            Set(trigger, "_animator", piggy.AddComponent<Animator>());
            // Reactivating runs Awake with the click effect, jump effect and Animator already
            // assigned.
            piggy.SetActive(true);
        }

        /// <summary>
        /// Each staff tuple becomes one StaffMetaNode, whose Index is the tuple's position in the
        /// array.
        /// </summary>
        private static ZoneMetaNode Zone(Transform parent, int id, Vector3 position, float size, params (StaffType type, bool recruited)[] staff)
        {
            var go = Go("Zone_" + id, parent, position);
            go.layer = LayerMask.NameToLayer("Zone");
            // An 8×3×8 box at the zone centre is what a click raycast hits.
            go.AddComponent<BoxCollider>().size = new Vector3(size, 3, size);
            var zone = go.AddComponent<ZoneMetaNode>();
            // The zone instance ID is a private serialized field, so it goes through Set.
            Set(zone, "_zoneInstanceID", id);
            Go("BuildableMarker", go.transform, position);
            zone.WarningUISocket = Go("WarningUISocket", go.transform, position).transform;
            zone.DecorateNode = Go("Decorate", go.transform, position);
            zone.EnvironmentNode = Go("Environment", go.transform, position);
            zone.BuildPlusNode = Go("BuildPlus", go.transform, position);
            zone.LockedNode = Go("Locked", go.transform, position);
            zone.RibbonCuttingNode = Go("RibbonCutting", go.transform, position);
            Go("Ribbon", zone.RibbonCuttingNode.transform, position).AddComponent<Animator>();
            // The offsets below are added to the zone position. The check point is 3 units toward
            // -z, and Rest, Queue and Stroll points start at their own offsets, 1 unit apart along
            // x.
            zone.WaitingCheckPoint = Go("WaitingCheckPoint", go.transform, position + new Vector3(0, 0, -3)).transform;
            zone.RestPoints = Points(go, "Rest", position + new Vector3(-3, 0, -3), 2);
            zone.QueueWayPoints = Points(go, "Queue", position + new Vector3(3, 0, -3), 3);
            zone.StrollPoints = Points(go, "Stroll", position + new Vector3(0, 0, 3), 2);
            var area = Go("WaitingArea", go.transform, position + new Vector3(0, 0, -2)).AddComponent<BoxCollider>();
            area.size = new Vector3(4, 1, 2);
            zone.WaitingAreaCollider = new List<BoxCollider> { area };

            // Reads the game's loaded tables, so ConfigProvider must already hold them.
            var tables = GameBase.Singleton<ConfigProvider>.Instance.Tables;
            // Facility instance IDs are the zone ID × 100 plus a slot, so 40110101 / 100 = 401101
            // under integer division. The x offset, slot - 2, puts slots 1, 2 and 3 at -1, 0 and
            // +1.
            var facilities = tables.FacilityInstConfigTable.DataList.Where(f => f.Id / 100 == id).Select(f =>
            {
                var node = Go("Facility_" + f.Id, go.transform, position + new Vector3(f.Id % 100 - 2, 0, 1)).AddComponent<FacilityMetaNode>();
                node.FacilityInstanceID = f.Id;
                // The facility's own object doubles as its staff object.
                node.StaffGo = node.gameObject;
                return node;
            }).ToList();
            // A trash bin stands in the waiting hall, its litter piles beside it.
            zone.TrashBins = facilities.Where(f => Type(f) == FacilityType.TrashCanOutside).Select(f =>
            {
                // The bin moves to world (0,0,-8) whatever its zone's position.
                f.transform.position = new Vector3(0, 0, -8);
                var clean = Go("CleanArea", go.transform, new Vector3(0, 0, -5)).AddComponent<BoxCollider>();
                clean.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                clean.isTrigger = true;
                // The trigger, centred at (0,0,-5), spans x -35..35 and z -35..25, which takes in
                // every zone centre (x -30..30, z 20). Putting it on Ignore Raycast keeps it from
                // catching clicks.
                clean.size = new Vector3(70, 4, 60);
                // The litter spot is stored relative to the zone. For 501301 at (30,0,20),
                // (0,0,-9) minus that position gives (-30,0,-29). The braces add to the list
                // LitterSpawnPos already holds rather than assigning a new one.
                return new TrashBinConfig { TrashBinNode = f, CleanAreaColliders = new List<BoxCollider> { clean }, LitterSpawnPos = { new Vector3(0, 0, -9) - position } };
            }).ToList();
            // Each staff node stands 1 unit further along x and depends only on the zone's first
            // facility. That list is empty if the zone has no facilities.
            var staffNodes = staff.Select((s, i) =>
            {
                var node = Go("Staff_" + i, go.transform, position + new Vector3(i, 0, 2)).AddComponent<StaffMetaNode>();
                node.Index = i;
                node.StaffType = s.type;
                node.Recurited = s.recruited;
                node.DependFacilityNodes = facilities.Take(1).ToList();
                return node;
            }).ToList();
            // Children go in this order: facility nodes, then staff nodes, then function nodes.
            var children = new List<FactoryNode>();
            children.AddRange(facilities);
            children.AddRange(staffNodes);
            // One descriptor per DTPosType value, all at the same positions. Every function node
            // of the zone shares this one list.
            var providers = System.Enum.GetValues<DTPosType>().Select(p => new DeviceProviderDesc
            {
                PosType = p,
                StaffPos = Go("StaffPos", go.transform, position + new Vector3(0, 0, 1)),
                PatientPos = Go("PatientPos", go.transform, position + new Vector3(0, 0, -1)),
                PatientInteractPos = Go("PatientInteractPos", go.transform, position + new Vector3(0, 0, -1)),
                MiscGo = Go("Misc", go.transform, position),
            }).ToList();
            // A RelieveOneself function gets a USNodeMeta holding all facilities. Every other
            // function gets a DTNodeMeta with the staff, and with the facilities split into shared
            // and own.
            foreach (var function in tables.ZoneInstConfigTable.Get(id).DefaultFunctions)
            {
                if (function == ZoneFunctionType.RelieveOneself)
                {
                    var us = Go("US", go.transform, position).AddComponent<USNodeMeta>();
                    us.FunctionType = function;
                    us.DeviceProviders = providers;
                    us.Facilities = facilities;
                    children.Add(us);
                    continue;
                }
                var dt = Go("DT", go.transform, position).AddComponent<DTNodeMeta>();
                dt.FunctionType = function;
                dt.Staffs = staffNodes;
                dt.DeviceProviders = providers;
                dt.SharedFacilities = facilities.Where(f => Shared(f)).ToList();
                dt.Facilities = facilities.Where(f => !Shared(f)).ToList();
                children.Add(dt);
            }
            Set(zone, "_children", children);
            return zone;

            // Finds a facility's type through its base ID in the base-info table, at level 1.
            FacilityType Type(FacilityMetaNode f) => tables.FacilityBaseInfoTable.Get(tables.FacilityInstConfigTable.Get(f.FacilityInstanceID).FacilityBaseID, 1).FacilityType;
            // Cabinets, blood analysis, blood chemistry and DNA analysis count as shared
            // facilities. All other types are a node's own.
            bool Shared(FacilityMetaNode f) => Type(f) is FacilityType.Cabinet or FacilityType.BloodAnalysis or FacilityType.BloodChemistry or FacilityType.DNAAnalysis;
        }

        private static List<Transform> Points(GameObject zone, string name, Vector3 start, int count)
        {
            return Enumerable.Range(0, count).Select(i => Go(name + i, zone.transform, start + new Vector3(i, 0, 0)).transform).ToList();
        }

        private static GameObject Go(string name, Transform parent, Vector3 position)
        {
            var go = new GameObject(name);
            // With worldPositionStays false and the position assigned next, every position passed
            // to Go is a world position.
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go;
        }

        // Sets a private serialized field, as Unity's serializer would.
        private static void Set(object target, string field, object value)
        {
            // An unknown field name makes GetField return null, and the null-forgiving operator
            // does not stop the NullReferenceException from SetValue.
            target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(target, value);
        }
    }
}
