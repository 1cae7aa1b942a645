// Stand-in for Unity's UI (com.unity.ugui): UnityEvent, the EventSystem's pointer events, and the
// UI components the game uses. Nothing is drawn: each keeps its state, and controls fire their
// events as Unity does (setting Toggle.isOn, Slider.value or a dropdown's value in code fires them too).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener saved with the scene or prefab: a method of a target, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method = "";
        public int mode; // 0: the event's own argument (or none), 1: object, 2: int, 3: float, 4: string, 5: bool
        public Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument = "";
        public bool boolArgument;

        internal void Invoke(object dynamicArg)
        {
            if (!target) return;
            object arg = mode switch { 1 => objectArgument, 2 => intArgument, 3 => floatArgument, 4 => stringArgument, 5 => boolArgument, _ => dynamicArg };
            if (arg == null) Messages.Call(target, method); else Messages.Call(target, method, arg);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => persistentCalls.Count;
        public string GetPersistentMethodName(int i) => persistentCalls[i].method;
        public Object GetPersistentTarget(int i) => persistentCalls[i].target;
        public void AddPersistentListener(Object target, string method) => persistentCalls.Add(new PersistentCall { target = target, method = method });
        public void AddPersistentListener(Object target, string method, int value) => persistentCalls.Add(new PersistentCall { target = target, method = method, mode = 2, intArgument = value });
        public void AddPersistentListener(Object target, string method, float value) => persistentCalls.Add(new PersistentCall { target = target, method = method, mode = 3, floatArgument = value });
        public void AddPersistentListener(Object target, string method, string value) => persistentCalls.Add(new PersistentCall { target = target, method = method, mode = 4, stringArgument = value });
        public void AddPersistentListener(Object target, string method, bool value) => persistentCalls.Add(new PersistentCall { target = target, method = method, mode = 5, boolArgument = value });
        public void AddPersistentListener(Object target, string method, Object value) => persistentCalls.Add(new PersistentCall { target = target, method = method, mode = 1, objectArgument = value });
        protected void InvokePersistent(object arg) { foreach (var c in persistentCalls.ToList()) c.Invoke(arg); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>
        /// Runtime listeners that throw are logged and the rest still run, here and in
        /// UnityEvent&lt;T0&gt;; in Unity the exception leaves Invoke and skips the listeners after
        /// it.
        /// </summary>
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToList())
                try { l(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            foreach (var l in listeners.ToList())
                try { l(arg); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData e); }

    public class BaseEventData { public GameObject selectedObject; }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button;
        public Vector2 position;
        public GameObject pointerEnter, pointerPress;
        public int clickCount = 1;
        public PointerEventData(EventSystem es) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        public static EventSystem current { get => _current ? _current : (_current = FindObjectOfType<EventSystem>()); set => _current = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>Set by the start while the pointer is over a UI element.</summary>
        public static GameObject hovered;
        public void SetSelectedGameObject(GameObject g) => currentSelectedGameObject = g;
        public bool IsPointerOverGameObject() => hovered && hovered.activeInHierarchy;
        public bool IsPointerOverGameObject(int id) => IsPointerOverGameObject();
    }
    public class PhysicsRaycaster : UIBehaviour { }
    public class StandaloneInputModule : UIBehaviour { }

    /// <summary>
    /// Unity's EventTrigger keeps a list of entries keyed by event type. This stub has three fixed
    /// events and answers only pointer enter, exit and click.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public Events.UnityEvent onEnter = new Events.UnityEvent(), onExit = new Events.UnityEvent(), onClick = new Events.UnityEvent();
        public void OnPointerEnter(PointerEventData e) => onEnter.Invoke();
        public void OnPointerExit(PointerEventData e) => onExit.Invoke();
        public void OnPointerClick(PointerEventData e) => onClick.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Sets color.a at once and ignores duration. Unity fades the CanvasRenderer's alpha over
        /// the duration and leaves color untouched.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color.a = alpha;
        public void SetAllDirty() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite, overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1;
        public bool preserveAspect, fillClockwise = true;
        public void SetNativeSize() { }
    }
    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public UnityEngine.FontStyle fontStyle;
        public TextAnchor alignment;
        public bool resizeTextForBestFit;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f };
    }

    public class Selectable : UIBehaviour
    {
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
        /// <summary>
        /// Reads only the interactable flag. Unity also returns false when a parent CanvasGroup
        /// blocks interaction.
        /// </summary>
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData e)
        {
            if (e.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || !interactable) return;
            onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool v) => Set(v, false);
        void Set(bool v, bool notify)
        {
            if (m_IsOn == v) return;
            m_IsOn = v;
            // allowSwitchOff is never read, so a grouped toggle can be clicked off and leave none
            // on, which Unity prevents when allowSwitchOff is false. The other toggles are
            // switched off through isOn, so their events fire even when this call does not notify.
            if (group != null && v)
                foreach (var t in group.transform.root.GetComponentsInChildren<Toggle>(true))
                    if (t != this && t.group == group && t.isOn) t.isOn = false;
            if (notify) onValueChanged.Invoke(v);
        }
        public void OnPointerClick(PointerEventData e)
        {
            if (e.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || !interactable) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue { get => maxValue == minValue ? 0 : (m_Value - minValue) / (maxValue - minValue); set => value = Mathf.Lerp(minValue, maxValue, value); }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable { public float value; }
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1, scrollSensitivity = 1;
        public Vector2 normalizedPosition { get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
    }

    public class RectOffset { public int left, right, top, bottom; }
    public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1; public bool ignoreLayout; }
    public abstract class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
    public class ContentSizeFitter : UIBehaviour { }
    public class Mask : UIBehaviour { }
    public class Outline : UIBehaviour { public Color effectColor; }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }

    public static class RectTransformUtility
    {
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) => new Vector2(Mathf.Round(point.x), Mathf.Round(point.y));
    }
    /// <summary>
    /// Does nothing: no layout group or size fitter here ever positions or sizes children.
    /// </summary>
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class Font : Object { }
}
