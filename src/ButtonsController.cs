/*
 * Re-enables buttons across sibling groups. UpdateButtons walks each child of the grandparent and
 * calls DoTheUpdateThing on each ButtonsController found on their children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsController : MonoBehaviour {

    public void UpdateButtons()
    {
        for (int i = 0; i < transform.parent.parent.childCount; i++)
        {
            Transform child = transform.parent.parent.GetChild(i);
            for (int j = 0; j < child.childCount; j++)
            {
                Transform grandchild = child.GetChild(j);
                ButtonsController bc = grandchild.GetComponent<ButtonsController>();
                if (bc)
                    bc.DoTheUpdateThing();
            }
        }
    }

    public void DoTheUpdateThing()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
            transform.GetChild(i).GetComponent<Button>().interactable = true;
    }
}
