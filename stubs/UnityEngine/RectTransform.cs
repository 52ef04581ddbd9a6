// Stand-in for Unity's engine: RectTransform (anchored layout over Transform's local position), Canvas, CanvasGroup.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        Vector2 AnchorRef
        {
            get
            {
                Rect p = parent is RectTransform pr ? pr.rect : new Rect(0f, 0f, 0f, 0f);
                return new Vector2(p.x + p.width * Mathf.LerpUnclamped(aMin.x, aMax.x, piv.x), p.y + p.height * Mathf.LerpUnclamped(aMin.y, aMax.y, piv.y));
            }
        }
        void KeepAnchored(System.Action change) { Vector2 a = anchoredPosition; change(); anchoredPosition = a; }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorRef;
            set { Vector2 a = AnchorRef; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 anchorMin { get => aMin; set => KeepAnchored(() => aMin = value); }
        public Vector2 anchorMax { get => aMax; set => KeepAnchored(() => aMax = value); }
        public Vector2 pivot { get => piv; set => KeepAnchored(() => piv = value); }

        public Rect rect
        {
            get
            {
                Vector2 s = size;
                if (parent is RectTransform p) { Rect r = p.rect; s += new Vector2(r.width * (aMax.x - aMin.x), r.height * (aMax.y - aMin.y)); }
                else if (GetComponent<Canvas>() is Canvas c && c) s = new Vector2(Screen.width, Screen.height) / c.scaleFactor;
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(size, piv);
            set
            {
                Vector2 d = value - offsetMin;
                size -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - piv);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(size, Vector2.one - piv);
            set
            {
                Vector2 d = value - offsetMax;
                size += d;
                anchoredPosition += Vector2.Scale(d, piv);
            }
        }

        // Screen point of a point in this rect's local space (the top RectTransform is a screen-overlay canvas centred on the screen).
        internal Vector2 LocalToScreen(Vector3 p)
        {
            RectTransform t = this;
            while (t.parent is RectTransform pr)
            {
                p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
                t = pr;
            }
            Canvas c = t.GetComponent<Canvas>();
            float s = c ? c.scaleFactor : 1f;
            return new Vector2(Screen.width / 2f + p.x * s, Screen.height / 2f + p.y * s);
        }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler cs = GetComponent<UI.CanvasScaler>();
                // In ConstantPhysicalSize mode this falls back to the scaler's own scaleFactor,
                // while Unity's scaler derives the scale from the screen's DPI.
                if (!cs || cs.uiScaleMode != UI.CanvasScaler.ScaleMode.ScaleWithScreenSize) return cs ? cs.scaleFactor : 1f;
                // Width and height are always blended by matchWidthOrHeight; Unity's scaler can
                // also use its Expand or Shrink screen match modes, which this stub lacks.
                float lw = Mathf.Log(Screen.width / cs.referenceResolution.x, 2f), lh = Mathf.Log(Screen.height / cs.referenceResolution.y, 2f);
                return Mathf.Pow(2f, Mathf.Lerp(lw, lh, cs.matchWidthOrHeight));
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
