using UnityEngine;

/// <summary>
/// Pages of the world map side by side in Content, one page per child, PageWidth apart. The
/// content slides to the chosen page, easing in a little each frame: page n sits at
/// anchoredPosition.x = -n * PageWidth.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
	public RectTransform Content;
	public float PageWidth = 1280f;
	public float LerpSpeed = 10f;

	private int currentPage;
	private bool lerping;
	private Vector2 lerpTarget;

	/// <summary>
	/// Pages outside 0 to the last child are clamped to the nearest one.
	/// </summary>
	public void LerpToPage(int page)
	{
		currentPage = Mathf.Clamp(page, 0, Content.childCount - 1);
		lerpTarget = new Vector2(-currentPage * PageWidth, Content.anchoredPosition.y);
		lerping = true;
	}

	public void NextScreen()
	{
		LerpToPage(currentPage + 1);
	}

	public void PreviousScreen()
	{
		LerpToPage(currentPage - 1);
	}

	void Update()
	{
		if (!lerping)
		{
			return;
		}
		// Covers LerpSpeed * deltaTime of the remaining way each frame (all of it at most).
		Vector2 remaining = lerpTarget - Content.anchoredPosition;
		Content.anchoredPosition += remaining * Mathf.Clamp01(LerpSpeed * Time.unscaledDeltaTime);
		// Snaps once less than a quarter pixel away, so the easing ends.
		if (Vector2.Distance(Content.anchoredPosition, lerpTarget) < 0.25f)
		{
			Content.anchoredPosition = lerpTarget;
			lerping = false;
		}
	}
}
