// Stand-in for the engine (UnityEngine): RectTransform, a Transform with anchors, pivot and size
// (real layout math against the parent RectTransform's rect: anchoredPosition stays tied to
// localPosition, offsetMin/offsetMax to sizeDelta), and the Canvas component.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal void CopyRectFrom(RectTransform other)
        {
            anchorMinValue = other.anchorMinValue;
            anchorMaxValue = other.anchorMaxValue;
            pivotValue = other.pivotValue;
            sizeDeltaValue = other.sizeDeltaValue;
        }

        public Vector2 anchorMin { get { return anchorMinValue; } set { KeepPosition(() => anchorMinValue = value); } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { KeepPosition(() => anchorMaxValue = value); } }
        public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; hasChanged = true; } }
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; hasChanged = true; } }

        // Changing the anchors keeps anchoredPosition (the pivot moves with the anchors).
        private void KeepPosition(System.Action change)
        {
            Vector3 anchored = anchoredPosition3D;
            change();
            anchoredPosition3D = anchored;
        }

        private Vector2 ParentSize
        {
            get
            {
                var p = parent as RectTransform;
                return p == null ? Vector2.zero : p.rect.size;
            }
        }

        // Where the pivot sits when anchoredPosition is zero, in the parent's local space.
        private Vector2 AnchorReference
        {
            get
            {
                var p = parent as RectTransform;
                if (p == null) return Vector2.zero;
                Rect pr = p.rect;
                Vector2 a = new Vector2(Mathf.Lerp(anchorMinValue.x, anchorMaxValue.x, pivotValue.x),
                                        Mathf.Lerp(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 r = AnchorReference;
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, value.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = ps.x * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
                float h = ps.y * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        // The lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - sizeDeltaValue.x * pivotValue.x, a.y - sizeDeltaValue.y * pivotValue.y);
            }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta = sizeDeltaValue - d;
                anchoredPosition = anchoredPosition + new Vector2(d.x * (1f - pivotValue.x), d.y * (1f - pivotValue.y));
            }
        }

        // The upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + sizeDeltaValue.x * (1f - pivotValue.x), a.y + sizeDeltaValue.y * (1f - pivotValue.y));
            }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta = sizeDeltaValue + d;
                anchoredPosition = anchoredPosition + new Vector2(d.x * pivotValue.x, d.y * pivotValue.y);
            }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }
}
