// Stand-in for UnityEngine.UI (no Unity here, nothing is drawn): the UI components as data, with
// their events, and the CanvasScaler's scale factor computation.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Nothing is drawn here, so there is no mesh to rebuild.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool m_IsOn = true;

        /// <summary>
        /// Setting a new value invokes onValueChanged.
        /// </summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        [SerializeField]
        private int m_Value;

        /// <summary>
        /// Clamped to the options; a new value invokes onValueChanged.
        /// </summary>
        public int value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
                if (m_Value == value)
                    return;
                m_Value = value;
                // Unity's Dropdown also refreshes its caption text when the value is set; this
                // stub has no caption.
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public int currentVertCount => m_Verts.Count;

        public void AddVert(UIVertex v) => m_Verts.Add(v);

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];

        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
    }

    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);

        void ModifyMesh(VertexHelper verts);
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] protected ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;
        [SerializeField] protected float m_ScaleFactor = 1;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] protected float m_MatchWidthOrHeight;

        [NonSerialized]
        private Canvas m_Canvas;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        protected override void OnEnable()
        {
            m_Canvas = GetComponent<Canvas>();
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            // Unlike Unity, this stub treats ConstantPhysicalSize like ConstantPixelSize, never
            // sets referencePixelsPerUnit, and does not handle world-space canvases apart. In
            // ScaleWithScreenSize mode it changes the canvas factor only through a subclass,
            // whereas Unity computes it from the screen size against referenceResolution.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
                HandleScaleWithScreenSize();
            else
                SetScaleFactor(m_ScaleFactor);
        }

        /// <summary>
        /// Not reproduced here: the only subclass in use overrides it.
        /// </summary>
        protected virtual void HandleScaleWithScreenSize()
        {
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            if (m_Canvas != null)
                m_Canvas.scaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            if (m_Canvas != null)
                m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
