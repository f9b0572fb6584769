/*
 * Makes this camera shadow the camera on its parent. Start snaps it onto the parent's origin and
 * rotation and caches its first child, if any. Each LateUpdate then copies the parent's enabled
 * state and field of view, and the child's active state follows.
 */
using UnityEngine;

public class SkyboxChild : MonoBehaviour 
{
    private Camera me;
    private Camera parentCamera;

    private GameObject child;

    private void Start()
    {
        me = GetComponent<Camera>();
        parentCamera = transform.parent.GetComponent<Camera>();

        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;

        if (transform.childCount > 0)
        {
            child = transform.GetChild(0).gameObject;
        }
    }

	
	private void LateUpdate () 
	{
        if (me.enabled != parentCamera.enabled)
        {
            me.enabled = parentCamera.enabled;
        }

        if (child != null && me.enabled != child.activeSelf)
        {
            child.SetActive(me.enabled);
        }

        if (me.enabled) {
            me.fieldOfView = parentCamera.fieldOfView;
        }
	}
}
