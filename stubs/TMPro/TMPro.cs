// Stand-in for TextMesh Pro (com.unity.textmeshpro): text components, fonts and the dropdown.
// Nothing is drawn; text bounds are estimated from the length of the text.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, Center = 514, Left = 513, Right = 516, Midline = 4610 }
    public class TMP_FontAsset : UnityEngine.Object { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font;
        public Material fontSharedMaterial;
        public float fontSize = 36;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment;
        public bool enableAutoSizing, enableWordWrapping = true, richText = true;
        public Color faceColor = Color.white;
        public Bounds textBounds => new Bounds(Vector3.zero, new Vector3(text.Length * fontSize * 0.5f, fontSize, 0));
        public float preferredWidth => textBounds.size.x;
        public float preferredHeight => textBounds.size.y;
        public void SetText(string t) => text = t;
        /// <summary>
        /// Does nothing here, and text bounds stay the length-based estimate; TextMesh Pro rebuilds
        /// the text mesh and its bounds at once.
        /// </summary>
        public void ForceMeshUpdate() { }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            public string text = "";
            public Sprite image;
            public OptionData() { }
            public OptionData(string t) { text = t; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public TMP_Text captionText;
        [SerializeField] int m_Value;
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int v) => Set(v, false);
        void Set(int v, bool notify)
        {
            v = options.Count == 0 ? 0 : Mathf.Clamp(v, 0, options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }
        public void AddOptions(List<string> o) { foreach (var s in o) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> o) { options.AddRange(o); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > m_Value ? options[m_Value].text : ""; }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public SubmitEvent onValueChanged = new SubmitEvent(), onEndEdit = new SubmitEvent(), onSubmit = new SubmitEvent();
        public TMP_Text textComponent;
        /// <summary>
        /// Every set fires onValueChanged, even when the text is unchanged; TextMesh Pro's input
        /// field returns early for the same text.
        /// </summary>
        public string text { get => m_Text; set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; onValueChanged.Invoke(m_Text); } }
    }
}
