// Stand-in for the TextMeshPro text components (TMPro): they keep their text and settings; nothing is drawn.
using UnityEngine.UI;

namespace TMPro {
	public enum TextAlignmentOptions {
		/// <summary>What a new text starts with.</summary>
		TopLeft,
		Center
	}

	public abstract class TMP_Text : MaskableGraphic {
		string content = "";

		public virtual string text {
			get { return content; }
			set { content = value; }
		}

		public float fontSize { get; set; } = 36f;

		public TextAlignmentOptions alignment { get; set; }
	}

	/// <summary>Text on a UI canvas.</summary>
	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>Text placed in the 3D world.</summary>
	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable {
		string content = "";

		/// <summary>Cut to characterLimit when that is above 0.</summary>
		public string text {
			get { return content; }
			set {
				content = value ?? "";
				if (characterLimit > 0 && content.Length > characterLimit) content = content.Substring(0, characterLimit);
			}
		}

		/// <summary>The most characters text holds; 0 for no limit.</summary>
		public int characterLimit { get; set; }
	}
}
