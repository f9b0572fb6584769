/*
 * Recolors and re-sprites UI Images in the open scene from two lists set in the inspector. Each
 * entry finds its targets either by exact GameObject name or by tag, depending on searchByTag.
 * Every match that has an Image gets that entry's color or sprite, so when two entries hit the
 * same object, the later one wins. Both lookups skip inactive objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ReskinSystem : MonoBehaviour {

	[Tooltip("After clicking Update button, click again on any color to see changes)")]
	public ColorArr[] ColorChangeObj; 
	public SpritesArr[] SpriteChangeObj;

    [System.Serializable] 
	public class ColorArr
	{
		public string ObjectName;
		public Color ObjectColor;
		public bool searchByTag;
	}

	[System.Serializable] 
	public class SpritesArr
	{
		public string ObjectName;
		public Sprite theTexture;
		public bool searchByTag;
	}

    [ExecuteInEditMode]
	public void UpdateGameColors()
	{
		for(int i=0;i<ColorChangeObj.Length;i++)
		{
			GameObject[] temps;

			if(!ColorChangeObj[i].searchByTag)
				temps = FindGameObjectsWithName(ColorChangeObj[i].ObjectName);
			else
				temps = GameObject.FindGameObjectsWithTag(ColorChangeObj[i].ObjectName);

			for(int j=0;j<temps.Length;j++)
			{
				if(temps[j].gameObject.GetComponent<Image>() != null)
					temps[j].GetComponent<Image>().color = ColorChangeObj[i].ObjectColor;
			}
		}
    }

    public void UpdateGameSprites()
    {
        for (int i = 0; i < SpriteChangeObj.Length; i++)
        {
            GameObject[] temps;

            if (!SpriteChangeObj[i].searchByTag)
                temps = FindGameObjectsWithName(SpriteChangeObj[i].ObjectName);
            else
                temps = GameObject.FindGameObjectsWithTag(SpriteChangeObj[i].ObjectName);

            for (int j = 0; j < temps.Length; j++)
            {
                if (temps[j].GetComponent<Image>() != null)
                    temps[j].GetComponent<Image>().sprite = SpriteChangeObj[i].theTexture;
            }
        }
    }

    [ExecuteInEditMode]
	GameObject[] FindGameObjectsWithName(string name)
	{
		// Allocates room for every object, fills matches from the front, then shrinks the array to
		// the match count; for example, 50 objects with 3 name matches give a 3-element array.
		GameObject[] gos = GameObject.FindObjectsOfType<GameObject>();
		GameObject[] gs = new GameObject[gos.Length];
		int i = 0;
		foreach (GameObject go in gos) {
			if (go.name == name) {
				gs[i] = go;
				i++;
			}
		}
		System.Array.Resize (ref gs, i);
		return gs;
	}

	[ExecuteInEditMode]
	GameObject[] FindGameObjectsWichContainsName(string name)
	{
		GameObject[] gos = GameObject.FindObjectsOfType<GameObject>();
		GameObject[] gs = new GameObject[gos.Length];
		int i = 0;
		foreach (GameObject go in gos) {
            if (go.name.Contains(name)) { 
				gs[i] = go;
				i++;
			}
		}
		System.Array.Resize (ref gs, i);
		return gs;
	}
}
