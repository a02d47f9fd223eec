/*
 * Shows short popup messages at the top of the UI when an item is missing, a patient leaves in
 * anger, a mission is completed or a department unlocks. Every request goes through
 * PushNotification, which spaces popups one second apart. It does this by keeping one shared
 * next-free time and delaying later requests until their turn. Each mission ID is announced at
 * most once for the lifetime of this system.
 */
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using GameProto;
using UnityEngine;

namespace GameLogic
{
    public class PopupNotificationSystem : GameSystem
    {
        /// <summary>
        /// The earliest time the next popup may appear; each popup that has to wait pushes it one
        /// second further.
        /// </summary>
        private float _nextPopupNotificationTime = GameTime.Time;
        /// <summary>
        /// Mission IDs that have already been announced; this set is never cleared here.
        /// </summary>
        private HashSet<int> _pushedMissionCompleteSet = new HashSet<int>();

        /// <summary>
        /// 注册事件
        /// </summary>
        public override void Init()
        {
            GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientRageLeave, OnPatientRageLeave);
            GameEvent.AddEventListener<int>(MissionEvent.OnMissionComplete, OnMissionComplete);
        }

        #region Event Handling
        /// <summary>
        /// 缺少道具请求通知
        /// </summary>
        public void NotifyNotEnoughItem(int itemID)
        {
            ItemConfig itemConfig = Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemID);
            if(itemConfig == null)
            {
                return;
            }

            // Localized warning text with the item's localized name inserted.
            string content = ModuleLocator.Localization.GetString("9000032", itemConfig.Name.Localize());
            PushNotification(content, PopupNotificationType.Warning).Forget();
        }

        /// <summary>
        /// 患者愤怒离开
        /// </summary>
        private void OnPatientRageLeave(Patient patient)
        {
            string content = ModuleLocator.Localization.GetString("9000030", patient.Illness.Name);
            PushNotification(content, PopupNotificationType.Warning).Forget();
        }

        /// <summary>
        /// 任务完成
        /// </summary>
        /// <param name="missionID"></param>
        private void OnMissionComplete(int missionID)
        {
            // Repeated completion events for the same mission produce no second popup.
            if (_pushedMissionCompleteSet.Contains(missionID)) return;

            _pushedMissionCompleteSet.Add(missionID);
            string content = ModuleLocator.Localization.GetString("9000031");
            PushNotification(content, PopupNotificationType.Complete).Forget();
        }

        /// <summary>
        /// 科室解锁
        /// </summary>
        public void DepartmentUnlock(string content, PopupNotificationType type = PopupNotificationType.Normal)
        {
            PushNotification(content, type).Forget();
        }
        #endregion

        #region Push Tips Logic
        /// <summary>
        /// 推送提示
        /// </summary>
        /// <param name="content"></param>
        private async UniTaskVoid PushNotification(string content, PopupNotificationType type)
        {
            // Example: three requests arrive at time 10 while the slot is free. The first shows
            // now and sets 11, the second waits 1 s and sets 12, and the third waits 2 s and sets
            // 13.
            if (GameTime.Time > _nextPopupNotificationTime)
            {
                _nextPopupNotificationTime = GameTime.Time + 1;
            }
            else
            {
                float time = _nextPopupNotificationTime - GameTime.Time;
                _nextPopupNotificationTime += 1;
                await UniTask.Delay((int)(time * 1000));
            }

            // Taken from the object pool under UIRoot, anchored at the top centre, with a fixed
            // 1000 by 150 size and a local position 600 units up.
            PopupNotificationWidget widget = ModuleLocator.GameObjectPool.SpawnGameObjectSync("UP_PopupNotificationWidget", ModuleLocator.UI.UIRoot).GetComponent<PopupNotificationWidget>();
            RectTransform widgetModule = widget.transform as RectTransform;
            widgetModule.sizeDelta = new Vector2(1000, 150);
            widgetModule.anchorMin = new Vector2(0.5f, 1f);
            widgetModule.anchorMax = new Vector2(0.5f, 1f);
            widgetModule.localPosition = new Vector3(0, 600, 0);
            widgetModule.localScale = Vector3.one;
            
            widget.SetNotifyContent(content, type);
        }
        #endregion
    }
}
