// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, VertexHelper, Image, Text and Slider: data holders, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() { currentVertCount = 0; }
    }

    public abstract class Graphic : UIBehaviour
    {
        Material mat;
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual Material material { get => mat ?? (mat = new Material(Shader.Find("UI/Default"))); set => mat = value; }

        internal override void OnAttached()
        {
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }
        public virtual void SetAllDirty() { SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These do nothing here; in Unity they register the graphic to be rebuilt at the next
        /// canvas update.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Slider : UIBehaviour
    {
        float v;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
    }
}
