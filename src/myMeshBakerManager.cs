/*
 * Clones two MB3_MultiMeshBaker components at startup and fills them, one with character meshes
 * and one with car meshes. The meshes come from the renderers under an assigned parent, or, when
 * none is assigned, from objects tagged "Human" or the children of an object named "coches". The
 * public methods then add or remove one object's meshes and call Apply after each
 * AddDeleteGameObjects call. They depend on Start having replaced both fields with the clones.
 */
using UnityEngine;
using DigitalOpus.MB.Core;

public class myMeshBakerManager : MonoBehaviour
{
    public MB3_MultiMeshBaker CharactersBaker;
    public MB3_MultiMeshBaker CarsBaker;
    public Transform CharactersParent;
    public Transform CarsParent;

    void Start()
    {
        // The fields are overwritten with the clones, so every later add or delete works on the
        // clones and not on the assigned originals.
        CharactersBaker = Instantiate<MB3_MultiMeshBaker>(CharactersBaker).GetComponent<MB3_MultiMeshBaker>();
        CarsBaker = Instantiate<MB3_MultiMeshBaker>(CarsBaker).GetComponent<MB3_MultiMeshBaker>();
        //Set characters
        if(CharactersParent)
        {
            CharactersBaker.AddDeleteGameObjects(FindMeshesInChildren(CharactersParent),null,true);
            CharactersBaker.Apply();
        }
        else // Get All gameObjects with Human tag
        {
            CharactersBaker.AddDeleteGameObjects(FindHumans(),null,true);
            CharactersBaker.Apply();
        }
        //Set cars
        if(CarsParent)
        {
            CarsBaker.AddDeleteGameObjects(FindMeshesInChildren(CarsParent), null, true);
            CarsBaker.Apply();
        }
        else
        {
            CarsBaker.AddDeleteGameObjects(FindCars(),null,true);
            CarsBaker.Apply();
        }
        
    }
    GameObject[] FindMeshesInChildren(Transform parent)
    {
        // Each renderer under the parent, the parent included, adds its GameObject, so an object
        // with two renderers would appear twice.
        Renderer[] meshRenderers = parent.GetComponentsInChildren<Renderer>();
        GameObject[] result = new GameObject[meshRenderers.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = meshRenderers[i].gameObject;
        }
        return result;
    }
    GameObject[] FindHumans()
    {
        GameObject[] humans = GameObject.FindGameObjectsWithTag("Human");
        GameObject[] result = new GameObject[humans.Length];
        for (int i = 0; i < result.Length; i++)
        {
            // Only the first SkinnedMeshRenderer under each tagged object is taken, and a tagged
            // object without one throws here.
            result[i] = humans[i].GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        }
        return result;
    }
    GameObject[] FindCars()
    {
        // Stays empty when no object named "coches" exists, so the car baker gets an empty add
        // list.
        GameObject[] result = new GameObject[0];
        GameObject coches = GameObject.Find("coches");
        if(coches)
        {
            result = FindMeshesInChildren(coches.transform);
        }
        return result;
    }
    public void AddOrDeleteHuman(GameObject human, bool add)
    {
        human = human.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        // Logs the name of each object the character baker currently holds, before the change is
        // made.
        foreach (GameObject go in CharactersBaker.objsToMesh)
        {
            print(go.name);
        }

        if (add)
            CharactersBaker.AddDeleteGameObjects(new GameObject[] { human}, null, true);
        else
            CharactersBaker.AddDeleteGameObjects(null, new GameObject[] { human },true);
        CharactersBaker.Apply();
    }
    public void AddOrDeleteCar(GameObject car, bool add)
    {
        // Collects the same renderer set that Start collects for cars, so a delete removes exactly
        // what an add inserted.
        GameObject[] cocheGameObj = FindMeshesInChildren(car.transform);
        if(add)
            CarsBaker.AddDeleteGameObjects(cocheGameObj,null, true);
        else
            CarsBaker.AddDeleteGameObjects(null, cocheGameObj, true);
        CarsBaker.Apply();
    }
}
