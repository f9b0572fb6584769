// Stand-in for Unity's Rect: an axis-aligned 2D rectangle from (x, y) with width and height.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin => Mathf.Min(x, x + width);
		public float xMax => Mathf.Max(x, x + width);
		public float yMin => Mathf.Min(y, y + height);
		public float yMax => Mathf.Max(y, y + height);

		// Min edges inside, max edges outside, as Unity.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}
