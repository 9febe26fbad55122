// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Button, Slider, Dropdown, mesh effects, CanvasScaler, ...) and UIVertex.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    /// <summary>A coloured element. Its mesh is a quad over the RectTransform's sizeDelta, rebuilt in LateUpdate after
    /// color or text changed, and passed through every mesh effect (BaseMeshEffect.ModifyMesh) on the object.</summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        protected bool meshDirty = true;

        public virtual Color color { get => _color; set { _color = value; meshDirty = true; } }
        /// <summary>The mesh last built, after the effects.</summary>
        public List<UIVertex> vertices { get; private set; } = new List<UIVertex>();

        private void LateUpdate()
        {
            if (!meshDirty) return;
            meshDirty = false;
            var size = transform is RectTransform rt ? rt.sizeDelta : Vector2.zero;
            var helper = new VertexHelper();
            foreach (var (x, y) in new[] { (-1, -1), (-1, 1), (1, 1), (1, -1) })
                helper.verts.Add(new UIVertex { position = new Vector3(x * size.x / 2, y * size.y / 2, 0), color = color });
            foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(helper);
            vertices = helper.verts;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get => _text; set { _text = value; meshDirty = true; } }
    }

    /// <summary>The four vertices per quad of a Graphic's mesh; the stream lists them as two triangles.</summary>
    public class VertexHelper
    {
        internal List<UIVertex> verts = new List<UIVertex>();

        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            for (int q = 0; q + 3 < verts.Count; q += 4)
                foreach (int k in new[] { 0, 1, 2, 2, 3, 0 }) stream.Add(verts[q + k]);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Draws no shadow here: the mesh is left as it is.</summary>
    public class Shadow : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>Setting a different value fires onValueChanged, as the scene's handlers expect.</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value { get => _value; set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); } }
    }

    /// <summary>Setting a different value fires onValueChanged, as the scene's handlers expect.</summary>
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        private int _value;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value { get => _value; set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class HorizontalLayoutGroup : UIBehaviour { }
    public class ScrollRect : UIBehaviour { }
}
