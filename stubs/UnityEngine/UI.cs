// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI: events with
// listeners, the selection that pad navigation moves, and the UI components' state and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        // A listener on an object inside a cloned hierarchy points at the clone, as Unity's persistent
        // calls do; so does one that passes an argument to it (a lambda over that object).
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in calls)
            {
                var target = Remap(d.Target, map);
                copy.calls.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }

        static object Remap(object target, Dictionary<Object, Object> map)
        {
            if (target is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute))) return target;
            var fields = target.GetType().GetFields().Where(f => f.GetValue(target) is Object v && map.ContainsKey(v)).ToList();
            if (fields.Count == 0) return target;
            var closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
            foreach (var f in fields) f.SetValue(closure, map[(Object)f.GetValue(target)]);
            return closure;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> call in calls.ToList()) call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId = -1;
        public Vector2 position;
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// current is set here but never cleared when this system is disabled or destroyed, unlike
        /// Unity, which then drops it from its list of event systems.
        /// </summary>
        void OnEnable() => current = this;

        /// <summary>
        /// Only the newly selected object gets OnSelect here; Unity also sends OnDeselect to the
        /// object that was selected before.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            currentSelectedGameObject = selected;
            if (selected)
                foreach (var handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(new BaseEventData(this));
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class VertexHelper
    {
        public void Clear() { }
    }

    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color _color = Color.white;

        public virtual Color color { get => _color; set { _color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetMaterialDirty() { }
        /// <summary>
        /// Calls OnPopulateMesh at once with an empty helper, whereas Unity only marks the graphic
        /// for a rebuild that runs before the canvas renders.
        /// </summary>
        public virtual void SetVerticesDirty() => OnPopulateMesh(new VertexHelper());
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public class Image : Graphic
    {
        [SerializeField] float _fillAmount = 1;
        public Sprite sprite;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class Selectable : MonoBehaviour, ISelectHandler
    {
        public bool interactable = true;

        public virtual void Select()
        {
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity also requires the left mouse button and counts parent canvas groups in its
            // interactable check; this stub looks at neither.
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool _isOn;

        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue = 1;
        [SerializeField] float _value;

        public float value
        {
            get => _value;
            set
            {
                // Clamps from 0 because this stub has no minValue or wholeNumbers; Unity clamps
                // between minValue and maxValue and rounds when wholeNumbers is set.
                var v = Mathf.Clamp(value, 0, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // Lays the active children out in a row or a column, left to right or top down, each placed
    // by its own pivot, and sizes itself to hold them, as Unity's layout groups with a content
    // size fitter do each frame.
    public abstract class LayoutGroup : MonoBehaviour
    {
        protected abstract bool horizontal { get; }

        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            var pos = 0f;
            foreach (var child in rt._children)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                c.anchorMin = c.anchorMax = horizontal ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
                var size = new Vector2(c.rect.width, c.rect.height);
                c.anchoredPosition = horizontal
                    ? new Vector2(pos + c.pivot.x * size.x, (c.pivot.y - 0.5f) * size.y)
                    : new Vector2((c.pivot.x - 0.5f) * size.x, -pos - (1 - c.pivot.y) * size.y);
                pos += horizontal ? size.x : size.y;
            }
            rt.sizeDelta = horizontal ? new Vector2(pos, rt.sizeDelta.y) : new Vector2(rt.sizeDelta.x, pos);
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup { protected override bool horizontal => true; }
    public class VerticalLayoutGroup : LayoutGroup { protected override bool horizontal => false; }
}
