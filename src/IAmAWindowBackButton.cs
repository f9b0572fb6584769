/*
 * Registers this object's Button with BackButtonManager while enabled and removes it when
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAmAWindowBackButton : MonoBehaviour {
	
	 void OnEnable()   {BackButtonManager.AddWindowBackButton(	   GetComponent<Button>());}
	 void OnDisable()  {BackButtonManager.RemoveWindowBackButton(	GetComponent<Button>());}
}
