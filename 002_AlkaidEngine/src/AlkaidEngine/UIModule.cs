using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AlkaidEngine
{
    /// <summary>
    /// The window manager. Each view type has at most one open instance, made from the prefab its [View]
    /// names and placed on its layer's canvas under the UI root. Open views are kept bottom to top by layer,
    /// then the time they were (last) shown, so a view opens above the one it is opened from; a visible
    /// full-screen view hides those below it.
    /// </summary>
    public class UIModule
    {
        /// <summary>
        /// The canvas under the UI root that holds each UILayer, by the layer's number (Normal is 1).
        /// </summary>
        public static readonly string[] LayerCanvasNames = { "Normal", "Popup", "Tips", "Top" };

        private readonly List<UIView> _views = new List<UIView>();

        public Transform UIRoot { get; }
        public Camera UICamera { get; }

        internal UIModule(Transform uiRoot)
        {
            UIRoot = uiRoot;
            UICamera = uiRoot.Find("UICamera").GetComponent<Camera>();
        }

        public void ShowUI<T>(params object[] userDatas) where T : UIView
        {
            ShowUI(typeof(T), userDatas);
        }

        /// <summary>
        /// Opens the view, or brings the open one to the top of its layer with the new user data; then
        /// OnRefresh.
        /// </summary>
        public void ShowUI(Type viewType, params object[] userDatas)
        {
            UIView view = GetView(viewType);
            if (view == null)
            {
                view = (UIView)Activator.CreateInstance(viewType, true);
                view.Attribute = (ViewAttribute)Attribute.GetCustomAttribute(viewType, typeof(ViewAttribute));
                string location = view.Attribute.Location ?? viewType.Name;
                Transform canvas = UIRoot.Find(LayerCanvasNames[(int)view.Attribute.Layer - 1]);
                GameObject go = ModuleLocator.Resource.LoadGameObject(location, canvas);
                go.name = location;
                view.Attach(go);
                view.SetUserDatas(userDatas);
                PutOnTop(view);
                view.BindScriptComponent();
                view.BindMemberProperty();
                view.RegisterEvent();
            }
            else
            {
                view.SetUserDatas(userDatas);
                view.IsHidden = false;
                PutOnTop(view);
            }
            view.OnRefresh();
            RefreshVisible();
        }

        public T GetView<T>() where T : UIView
        {
            return (T)GetView(typeof(T));
        }

        public UIView GetView(Type viewType)
        {
            return _views.Find(view => view.GetType() == viewType);
        }

        public bool HasWindow<T>() where T : UIView
        {
            return GetView(typeof(T)) != null;
        }

        public bool HasWindow(Type viewType)
        {
            return GetView(viewType) != null;
        }

        public void CloseView<T>() where T : UIView
        {
            CloseView(typeof(T));
        }

        /// <summary>
        /// Removes the view's AddUIEvent listeners, calls OnDestroy on it and its widgets and destroys its
        /// GameObject.
        /// </summary>
        public void CloseView(Type viewType)
        {
            UIView view = GetView(viewType);
            if (view == null)
            {
                return;
            }
            Close(view);
            RefreshVisible();
        }

        public void CloseAllWithOut<T>() where T : UIView
        {
            CloseAllWithOut(GetView(typeof(T)));
        }

        /// <summary>
        /// Closes every open view but the given one, top first.
        /// </summary>
        public void CloseAllWithOut(UIView keep)
        {
            for (int i = _views.Count - 1; i >= 0; i--)
            {
                if (i < _views.Count && _views[i] != keep)
                {
                    Close(_views[i]);
                }
            }
            RefreshVisible();
        }

        /// <summary>
        /// The name of the topmost visible view, or null when none is.
        /// </summary>
        public string GetTopWindow()
        {
            for (int i = _views.Count - 1; i >= 0; i--)
            {
                if (_views[i].Visible)
                {
                    return _views[i].WindowName;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows each open view unless Hide hid it or a visible full-screen view lies above it.
        /// </summary>
        internal void RefreshVisible()
        {
            bool covered = false;
            foreach (UIView view in Snapshot(true))
            {
                if (view.IsClosed)
                {
                    continue;
                }
                view.SetVisible(!covered && !view.IsHidden);
                covered |= view.Visible && view.Attribute.IsFullScreen;
            }
        }

        /// <summary>
        /// Called once a frame: OnUpdate of each visible view and its widgets.
        /// </summary>
        internal void Update()
        {
            foreach (UIView view in Snapshot(false))
            {
                if (!view.IsClosed && view.Visible)
                {
                    view.Tick();
                }
            }
        }

        private void Close(UIView view)
        {
            _views.Remove(view);
            view.IsClosed = true;
            view.Release();
            Object.Destroy(view.gameObject);
        }

        /// <summary>
        /// Moves the view above the open views of its layer, in the list and on its layer's canvas.
        /// </summary>
        private void PutOnTop(UIView view)
        {
            _views.Remove(view);
            int index = _views.FindIndex(other => other.Attribute.Layer > view.Attribute.Layer);
            if (index < 0)
            {
                index = _views.Count;
            }
            _views.Insert(index, view);
            int sibling = 0;
            for (int i = 0; i < index; i++)
            {
                if (_views[i].Attribute.Layer == view.Attribute.Layer)
                {
                    sibling++;
                }
            }
            view.transform.SetSiblingIndex(sibling);
        }

        private UIView[] Snapshot(bool topFirst)
        {
            UIView[] views = _views.ToArray();
            if (topFirst)
            {
                Array.Reverse(views);
            }
            return views;
        }
    }
}
