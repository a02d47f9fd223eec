using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AlkaidEngine
{
    /// <summary>
    /// What views and widgets share: the GameObject they wrap, child lookup, sub-widgets, event
    /// listeners that go away with the view, and the hooks UIModule calls.
    /// </summary>
    public abstract class UIBase
    {
        private readonly List<(int eventId, Delegate handler)> _events = new List<(int eventId, Delegate handler)>();
        private readonly List<UIWidget> _widgets = new List<UIWidget>();

        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;
        public RectTransform rectTransform => gameObject.transform as RectTransform;

        /// <summary>
        /// The view this belongs to: the view itself, or a widget's owner view.
        /// </summary>
        internal abstract UIView Owner { get; }

        public virtual void BindScriptComponent()
        {
        }

        public virtual void BindMemberProperty()
        {
        }

        public virtual void RegisterEvent()
        {
        }

        public virtual void OnRefresh()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The child at path below this object; a missing child throws, naming this object and the path.
        /// </summary>
        public Transform FindChild(string path)
        {
            return FindBelow(transform, path);
        }

        /// <summary>
        /// The component T of the child at path; a missing child or component throws, naming this object
        /// and the path.
        /// </summary>
        public T FindChildComponent<T>(string path) where T : Component
        {
            T component = FindChild(path).GetComponent<T>();
            if (component == null)
            {
                throw new InvalidOperationException($"{Describe()}: no {typeof(T).Name} on '{path}'");
            }
            return component;
        }

        /// <summary>
        /// Binds a widget to the existing child at path below parent.
        /// </summary>
        public T CreateWidget<T>(Transform parent, string path, bool visible = true) where T : UIWidget, new()
        {
            return CreateWidget<T>(FindBelow(parent, path).gameObject, visible);
        }

        public T CreateWidget<T>(string path, bool visible = true) where T : UIWidget, new()
        {
            return CreateWidget<T>(transform, path, visible);
        }

        public T CreateWidget<T>(GameObject go, bool visible = true) where T : UIWidget, new()
        {
            T widget = new T();
            widget.Attach(go, Owner);
            _widgets.Add(widget);
            go.SetActive(visible);
            widget.BindScriptComponent();
            widget.BindMemberProperty();
            widget.RegisterEvent();
            return widget;
        }

        /// <summary>
        /// Instantiates the prefab assetLocation under parent and binds a widget to it.
        /// </summary>
        public T CreateWidgetByPath<T>(Transform parent, string assetLocation, bool visible = true)
            where T : UIWidget, new()
        {
            return CreateWidget<T>(ModuleLocator.Resource.LoadGameObject(assetLocation, parent), visible);
        }

        public async UniTask<T> CreateWidgetByPathAsync<T>(Transform parent, string assetLocation, bool visible = true)
            where T : UIWidget, new()
        {
            return CreateWidget<T>(await ModuleLocator.Resource.LoadGameObjectAsync(assetLocation, parent), visible);
        }

        public void AddUIEvent(int eventId, Action handler) => AddEvent(eventId, handler);
        public void AddUIEvent<T>(int eventId, Action<T> handler) => AddEvent(eventId, handler);
        public void AddUIEvent<T1, T2>(int eventId, Action<T1, T2> handler) => AddEvent(eventId, handler);

        protected static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        internal void Attach(GameObject go)
        {
            gameObject = go;
        }

        /// <summary>
        /// OnUpdate of this and of its widgets; a widget whose GameObject was destroyed is released and dropped.
        /// </summary>
        internal void Tick()
        {
            OnUpdate();
            foreach (UIWidget widget in _widgets.ToArray())
            {
                if (widget.gameObject == null)
                {
                    _widgets.Remove(widget);
                    widget.Release();
                }
                else
                {
                    widget.Tick();
                }
            }
        }

        /// <summary>
        /// Closing: the event listeners go, then OnDestroy of this and of its widgets.
        /// </summary>
        internal void Release()
        {
            foreach ((int eventId, Delegate handler) in _events)
            {
                GameEvent.RemoveListener(eventId, handler);
            }
            _events.Clear();
            OnDestroy();
            foreach (UIWidget widget in _widgets)
            {
                widget.Release();
            }
            _widgets.Clear();
        }

        private void AddEvent(int eventId, Delegate handler)
        {
            GameEvent.AddListener(eventId, handler);
            _events.Add((eventId, handler));
        }

        private Transform FindBelow(Transform parent, string path)
        {
            Transform child = parent.Find(path);
            if (child == null)
            {
                string below = parent == transform ? "" : $" below '{parent.name}'";
                throw new InvalidOperationException($"{Describe()}: no child '{path}'{below}");
            }
            return child;
        }

        private string Describe()
        {
            return Owner == this ? $"{GetType().Name} ({gameObject.name})" : $"{GetType().Name} in {Owner.WindowName}";
        }
    }

    /// <summary>
    /// A window: one open instance per view type, shown and closed by UIModule.
    /// </summary>
    public class UIView : UIBase
    {
        protected object[] userDatas;

        internal ViewAttribute Attribute;
        internal bool IsHidden;
        internal bool IsClosed;

        public object[] UserDatas => userDatas;

        /// <summary>
        /// The first user data, or null.
        /// </summary>
        public object UserData => userDatas != null && userDatas.Length > 0 ? userDatas[0] : null;

        public string WindowName => GetType().Name;

        public bool Visible => gameObject.activeSelf;

        internal override UIView Owner => this;

        public void Close()
        {
            ModuleLocator.UI.CloseView(GetType());
        }

        /// <summary>
        /// Keeps the view open but not shown, until it is shown again.
        /// </summary>
        public void Hide()
        {
            IsHidden = true;
            ModuleLocator.UI.RefreshVisible();
        }

        protected virtual void OnSetVisible(bool visible)
        {
        }

        internal void SetUserDatas(object[] datas)
        {
            userDatas = datas;
        }

        internal void SetVisible(bool visible)
        {
            if (Visible != visible)
            {
                gameObject.SetActive(visible);
                OnSetVisible(visible);
            }
        }
    }

    /// <summary>
    /// A part of a view bound to one GameObject of it.
    /// </summary>
    public class UIWidget : UIBase
    {
        private UIView _ownerView;

        public UIView OwnerView => _ownerView;

        public UIView Parent => _ownerView;

        internal override UIView Owner => _ownerView;

        internal void Attach(GameObject go, UIView ownerView)
        {
            Attach(go);
            _ownerView = ownerView;
        }
    }
}
