/*
 * Base class for every game system. Init and OnStart do nothing by default, the per-frame hooks
 * throw, and two shortcuts forward item checks and item removal to PlayerSystem.
 */
namespace AlkaidEngine
{
    public abstract class GameSystem : IGameSystemWrapper
    {
        public virtual void Init()
        {
        }

        public virtual void OnStart()
        {
        }

        /// <summary>
        /// GameSystemLocator subscribes this only for systems marked with UpdateAttribute, so those
        /// systems need to override it.
        /// </summary>
        public virtual void OnUpdate()
        {
            throw new System.NotImplementedException();
        }

        public virtual void OnLaterUpdate()
        {
            throw new System.NotImplementedException();
        }

        public virtual void OnFixedUpdate()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 快捷方法：检查资源是否足够
        /// </summary>
        public bool HasEnoughItem(int itemID, int count)
        {
            return GameSystemLocator.PlayerSystem.HasEnoughItem(itemID, count);
        }

        /// <summary>
        /// 快捷方法：移除资源
        /// </summary>
        public void RemoveItem(int itemID, int count)
        {
            GameSystemLocator.PlayerSystem.RemoveItem(itemID, count);
        }
    }
}
