// Stand-in for Unity's Canvas and CanvasGroup (namespace UnityEngine): the canvas is only its enabled
// switch; a CanvasGroup holds alpha and the interactable / blocksRaycasts switches that Selectable and
// Graphic read for everything under it.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
