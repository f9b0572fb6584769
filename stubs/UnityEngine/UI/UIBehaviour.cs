// Stand-in for Unity's UIBehaviour: the MonoBehaviour base of the UI components (so they take part in the
// life cycle), and Graphic, the base of what the UI draws (color, material). Nothing is drawn here.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;
		Material graphicMaterial;

		public virtual Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; }
		}

		public virtual Material material
		{
			get { return graphicMaterial; }
			set { graphicMaterial = value; }
		}
	}

	public class Text : Graphic
	{
		string shownText = "";

		public virtual string text
		{
			get { return shownText; }
			set { shownText = value ?? ""; }
		}
	}

	public class Image : Graphic
	{
		Sprite shownSprite;
		float fill = 1f;

		public Sprite sprite
		{
			get { return shownSprite; }
			set { shownSprite = value; }
		}

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}
}
