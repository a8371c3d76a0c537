using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A list of items drawn by one renderer each, laid out under a container one delta apart.
    /// It reports, by item index, when the focus controller focuses, unfocuses or presses one of
    /// its renderers, and when the focus leaves the window of visible items (scrolling).
    /// </summary>
    public class UIScrollList<T>
    {
        public delegate void ScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<T> scrollList, Device device, object obj);

        public event ScrollListEvent OnScrollListEvent;

        private readonly GameObject _container;
        private readonly GameObject _rendererPrefab;
        private readonly int _numberOfVisibleItems;
        private readonly Vector3 _itemDelta;
        private readonly bool _moveContainer;
        private readonly Vector3 _containerOrigin;
        private readonly List<UIRenderer<T>> _renderers = new List<UIRenderer<T>>();
        private List<T> _data = new List<T>();
        private int _firstVisibleIndex;
        private int _selectedIndex;
        private bool _listening;

        /// <param name="container">Parent of the renderers.</param>
        /// <param name="rendererPrefab">Object copied for each item; it carries the item's renderer.</param>
        /// <param name="numberOfVisibleItems">How many items are visible at once.</param>
        /// <param name="itemDelta">Offset from one item to the next.</param>
        /// <param name="moveContainer">When true the list moves its container to keep the focused item
        /// visible; when false the owner scrolls the view itself on the scrolling events.</param>
        public UIScrollList(GameObject container, GameObject rendererPrefab, int numberOfVisibleItems, Vector3 itemDelta, bool moveContainer = true)
        {
            _container = container;
            _rendererPrefab = rendererPrefab;
            _numberOfVisibleItems = numberOfVisibleItems;
            _itemDelta = itemDelta;
            _moveContainer = moveContainer;
            _containerOrigin = container.transform.localPosition;
            Listen(true);
        }

        /// <summary>
        /// The items, in list order.
        /// </summary>
        public List<T> Data
        {
            get { return _data; }
        }

        /// <summary>
        /// One renderer per item, in the same order as Data.
        /// </summary>
        public List<UIRenderer<T>> Renderers
        {
            get { return _renderers; }
        }

        /// <summary>
        /// The item focused last (or made the selected one).
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>
        /// Replaces the items: renderers are made or removed to match, then each is given its item.
        /// </summary>
        public void SetData(List<T> data)
        {
            Listen(true);
            _data = data;

            while (_renderers.Count > data.Count)
            {
                DestroyRenderer(_renderers.Count - 1);
            }
            while (_renderers.Count < data.Count)
            {
                _renderers.Add(CreateRenderer(_renderers.Count));
            }
            for (int i = 0; i < data.Count; ++i)
            {
                _renderers[i].SetData(data[i]);
            }

            _firstVisibleIndex = 0;
            _selectedIndex = 0;
            UpdateContainerPosition();
        }

        /// <summary>
        /// Drops the items and their renderers; the list can be filled again.
        /// </summary>
        public void ReleaseData()
        {
            for (int i = _renderers.Count - 1; i >= 0; --i)
            {
                DestroyRenderer(i);
            }
            _data = new List<T>();
            _firstVisibleIndex = 0;
            _selectedIndex = 0;
            UpdateContainerPosition();
        }

        /// <summary>
        /// Drops everything and stops listening to the focus controller.
        /// </summary>
        public void Reset()
        {
            ReleaseData();
            Listen(false);
        }

        /// <summary>
        /// Makes the item the selected one and scrolls so that it is visible.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            if (index < 0 || index >= _renderers.Count)
            {
                return;
            }

            _selectedIndex = index;
            if (_numberOfVisibleItems > 0)
            {
                if (index < _firstVisibleIndex)
                {
                    _firstVisibleIndex = index;
                }
                else if (index >= _firstVisibleIndex + _numberOfVisibleItems)
                {
                    _firstVisibleIndex = index - _numberOfVisibleItems + 1;
                }
            }
            UpdateContainerPosition();
        }

        private UIRenderer<T> CreateRenderer(int index)
        {
            GameObject item = _rendererPrefab != null
                ? NGUITools.AddChild(_container, _rendererPrefab)
                : NGUITools.AddChild(_container);
            item.SetActive(true);

            UIRenderer<T> renderer = item.GetComponent<UIRenderer<T>>();
            if (renderer == null)
            {
                // The prefab carries the renderer of its item type; a bare copy gets it here.
                renderer = item.AddComponent(FindRendererType()) as UIRenderer<T>;
            }
            if (item.GetComponent<UIObjectAlpha>() == null)
            {
                // Nor does a blank prefab carry the alpha that dims a locked item.
                item.AddComponent<UIObjectAlpha>();
            }
            renderer.SetPosition(_itemDelta * index, 0.0f);
            return renderer;
        }

        private static Type FindRendererType()
        {
            foreach (Type type in typeof(UIRenderer<T>).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(UIRenderer<T>).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            throw new InvalidOperationException("No renderer for " + typeof(T).Name);
        }

        private void DestroyRenderer(int index)
        {
            UIRenderer<T> renderer = _renderers[index];
            _renderers.RemoveAt(index);
            if (renderer != null)
            {
                UnityEngine.Object.Destroy(renderer.gameObject);
            }
        }

        private void UpdateContainerPosition()
        {
            if (_moveContainer)
            {
                _container.transform.localPosition = _containerOrigin - _itemDelta * _firstVisibleIndex;
            }
        }

        private void Listen(bool listen)
        {
            if (listen == _listening)
            {
                return;
            }

            UIFocusController focusController = UIScreenViewMgr.Instance.FocusController;
            if (listen)
            {
                focusController.OnFocusEvent += OnFocus;
                focusController.OnUnfocusEvent += OnUnfocus;
                focusController.OnPressEvent += OnPress;
            }
            else
            {
                focusController.OnFocusEvent -= OnFocus;
                focusController.OnUnfocusEvent -= OnUnfocus;
                focusController.OnPressEvent -= OnPress;
            }
            _listening = listen;
        }

        private int IndexOf(GameObject go)
        {
            if (go == null)
            {
                return -1;
            }
            for (int i = 0; i < _renderers.Count; ++i)
            {
                if (_renderers[i] != null && _renderers[i].gameObject == go)
                {
                    return i;
                }
            }
            return -1;
        }

        private void OnFocus(GameObject go, Device device)
        {
            int index = IndexOf(go);
            if (index < 0)
            {
                return;
            }

            _selectedIndex = index;
            if (_numberOfVisibleItems > 0)
            {
                while (index >= _firstVisibleIndex + _numberOfVisibleItems)
                {
                    _firstVisibleIndex++;
                    UpdateContainerPosition();
                    Raise(eScrollListEvents.ScrollingNext, device, index);
                }
                while (index < _firstVisibleIndex)
                {
                    _firstVisibleIndex--;
                    UpdateContainerPosition();
                    Raise(eScrollListEvents.ScrollingPrev, device, index);
                }
            }
            Raise(eScrollListEvents.Index, device, index);
            Raise(eScrollListEvents.ItemFocused, device, index);
        }

        private void OnUnfocus(GameObject go, Device device)
        {
            int index = IndexOf(go);
            if (index >= 0)
            {
                Raise(eScrollListEvents.ItemUnfocused, device, index);
            }
        }

        private void OnPress(GameObject go, Device device)
        {
            int index = IndexOf(go);
            if (index >= 0)
            {
                _selectedIndex = index;
                Raise(eScrollListEvents.ItemSelected, device, index);
            }
        }

        private void Raise(eScrollListEvents scrollListEvent, Device device, int index)
        {
            ScrollListEvent handler = OnScrollListEvent;
            if (handler != null)
            {
                handler(scrollListEvent, this, device, index);
            }
        }
    }
}
