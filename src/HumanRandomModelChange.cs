/*
 * When DoTheChange is set, replaces this human with a random model from the spawner's Objectman
 * list that is not in ExcludeObjectman. The clone receives the transform, the public HumanMecanim
 * fields, the hp, the score and the weapon choice, and then this object destroys itself.
 */
using UnityEngine;

public class HumanRandomModelChange : MonoBehaviour {
	
	public bool DoTheChange;
	public CitizensSpawner CitizensSpawnerPrefab;
	public GameObject[] ExcludeObjectman;
	
	void Start () {
		if(!DoTheChange)
			return;
		
		int n;
		// Redraws until the chosen model is not excluded.
		do{
		 	n = Random.Range(0, CitizensSpawnerPrefab.Objectman.Length);
		}while (ArrayContains(ExcludeObjectman, CitizensSpawnerPrefab.Objectman[n]));
		
		GameObject myClone;
		myClone = (GameObject)Instantiate(CitizensSpawnerPrefab.Objectman[n]);
		myClone.transform.position = transform.position;
		myClone.transform.rotation = transform.rotation;
		myClone.transform.localScale = transform.localScale;
		myClone.transform.parent = transform.parent;
		// The clone's own area is destroyed; the field copy below then points it at this human's
		// area.
		Destroy (myClone.GetComponent<HumanMecanim>().areaMov.gameObject);
		CopyComponentValues(GetComponent<HumanMecanim>(), myClone.GetComponent<HumanMecanim>());
		
		DamageManager cloneDM = myClone.GetComponent<DamageManager>();
		DamageManager myDM = GetComponent<DamageManager>();
		cloneDM.hp = myDM.hp;
		cloneDM.Score = myDM.Score;
		myClone.GetComponent<AttachWeapon>().useWeapon = GetComponent<AttachWeapon>().useWeapon;
		Destroy (gameObject);
	}
	
	 /// <summary>
	 /// Uses reflection to copy every public field of the original's runtime type onto the
	 /// destination. Reference fields end up shared, not duplicated.
	 /// </summary>
	 Component CopyComponentValues(Component original, Component destination)
	 {
	  System.Type type = original.GetType();
	  var fields = type.GetFields();
	  foreach (var field in fields) {
	   field.SetValue(destination, field.GetValue(original));
	  } 
	  return destination;
	 }
	
	bool ArrayContains(GameObject[] list, GameObject obj){
		foreach(GameObject go in list){
			if(go == obj)
				return true;
    }
    return false;
	}
}
