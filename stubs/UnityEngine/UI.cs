// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain holders whose events invoke their listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, while Unity's event data keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        /// <summary>
        /// Found lazily by searching the scene, while Unity sets the current event system when one
        /// is enabled.
        /// </summary>
        public static EventSystem current { get => cur ? cur : (cur = FindObjectOfType<EventSystem>()); set => cur = value; }

        // Every active, raycast-target Graphic whose screen rectangle holds the pointer, top-most (last drawn) first.
        public void RaycastAll(PointerEventData data, List<RaycastResult> results)
        {
            results.Clear();
            foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
            {
                // As Unity's GraphicRaycaster: only graphics drawn by a Canvas take hits.
                if (!g.raycastTarget || !g.enabled || !g.gameObject.activeInHierarchy || !g.BlocksRaycasts() || !g.GetComponentInParent<Canvas>()) continue;
                RectTransform rt = g.rectTransform;
                if (!rt) continue;
                Rect r = rt.rect;
                Vector2 a = rt.LocalToScreen(new Vector3(r.xMin, r.yMin, 0f)), b = rt.LocalToScreen(new Vector3(r.xMax, r.yMax, 0f));
                Vector2 p = data.position;
                if (p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y))
                    results.Insert(0, new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();
        internal bool BlocksRaycasts()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float v;
        public float value
        {
            get => v;
            set
            {
                float n = Mathf.Clamp(value, minValue, maxValue);
                if (v == n) return;
                v = n; onValueChanged.Invoke(n);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Only holds the sizes; nothing arranges the children, unlike Unity's grid layout, which
        /// places them in cells.
        /// </summary>
        public Vector2 cellSize = new Vector2(100f, 100f), spacing;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing, unlike Unity, which rebuilds the layout before the next render.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight, scaleFactor = 1f;
    }
}
