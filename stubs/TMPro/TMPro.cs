// Stand-in for TextMesh Pro: text components hold their text, font and layout settings; the input field keeps
// its text and raises its events when the text is set or editing ends. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026 }

	public class TMP_FontAsset : UnityEngine.Object, IPlaceholderAsset
	{
		public Material material { get; set; }
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] private TMP_FontAsset m_fontAsset;
		[SerializeField] private Material m_sharedMaterial;
		[SerializeField] private float m_fontSize = 36f;
		[SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		[SerializeField] private bool m_enableAutoSizing;

		public virtual string text { get => m_text; set => m_text = value ?? ""; }
		public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
		public Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
		public float fontSize { get => m_fontSize; set => m_fontSize = value; }
		public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
		public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
		public bool richText { get; set; } = true;

		/// <summary>A width that grows with the text (no font metrics: half the font size a character).</summary>
		public float preferredWidth => m_text.Length * m_fontSize * 0.5f;
		public float preferredHeight => m_fontSize * 1.2f * m_text.Split('\n').Length;

		public void SetText(string value) { text = value; }
		/// <summary>
		/// Does nothing in this stub; in TextMesh Pro it regenerates the text mesh and its text
		/// info at once.
		/// </summary>
		public void ForceMeshUpdate() { }
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class SelectionEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = "";
		[SerializeField] private TMP_Text m_TextComponent;
		[SerializeField] private Graphic m_Placeholder;
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private ContentType m_ContentType;

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public SelectionEvent onSelect = new SelectionEvent();
		public SelectionEvent onDeselect = new SelectionEvent();

		public TMP_Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
		public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
		public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = value; }
		public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
		public bool isFocused { get; private set; }

		public string text
		{
			get => m_Text;
			set => SetText(value, true);
		}

		public void SetTextWithoutNotify(string value) { SetText(value, false); }

		private void SetText(string value, bool notify)
		{
			value = value ?? "";
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
			if (value == m_Text) return;
			m_Text = value;
			// Only the text is copied to the text component. The placeholder is never shown or
			// hidden, and Password content is not masked. In TextMesh Pro, the placeholder is
			// enabled only while the text is empty, and password text is displayed as asterisks.
			if (m_TextComponent != null) m_TextComponent.text = value;
			if (notify) onValueChanged.Invoke(value);
		}

		public void ActivateInputField()
		{
			// Focus and onSelect happen at once in this stub, and onSelect is raised again on
			// every call. In TextMesh Pro, activation waits for the next update, and onSelect is
			// raised when the event system selects the field.
			isFocused = true;
			onSelect.Invoke(m_Text);
		}

		/// <summary>Ends editing, as the keyboard's done key does: onEndEdit gets the text.</summary>
		public void DeactivateInputField()
		{
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(m_Text);
			onDeselect.Invoke(m_Text);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) ActivateInputField();
		}
	}
}
