// Stand-in for Mesh Baker's MB3_MultiMeshBaker: keeps the list of objects to combine. Adding or
// deleting objects changes objsToMesh (and hides or shows their own renderers when asked); the
// combined result, BakedObjects, follows objsToMesh only when Apply runs. No mesh is built.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
	public class MB3_MultiMeshBaker : MonoBehaviour
	{
		public List<GameObject> objsToMesh = new List<GameObject>();
		public readonly List<GameObject> BakedObjects = new List<GameObject>();

		public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
		{
			if (deleteGOs != null)
			{
				foreach (GameObject go in deleteGOs)
				{
					if (go == null || !objsToMesh.Remove(go))
						continue;
					if (disableRendererInSource)
						SetRendererEnabled(go, true);
				}
			}
			if (gos != null)
			{
				foreach (GameObject go in gos)
				{
					if (go == null || objsToMesh.Contains(go))
						continue;
					objsToMesh.Add(go);
					if (disableRendererInSource)
						SetRendererEnabled(go, false);
				}
			}
			return true;
		}

		public void Apply()
		{
			BakedObjects.Clear();
			BakedObjects.AddRange(objsToMesh);
		}

		static void SetRendererEnabled(GameObject go, bool enabled)
		{
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null)
				renderer.enabled = enabled;
		}
	}
}
