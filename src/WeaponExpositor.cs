using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rota el arma y la va desplazando en la armería
/// </summary>
public class WeaponExpositor : MonoBehaviour {

    //Para no tener que hacer enable/disable a subtubers (su interfaz atora muchisimo)
    List<GameObject> listToInactive = new List<GameObject>();

    public ButtonPressedState touchZone; //Si se toca el modelo puede rotar con el toque
    private int speed = 35, direction = 1;
    private float touchSpeed = 0.2f;

    public Transform ArmoryWindow;
    private Vector3 initialPos;

    public Transform ArmoryParticles;
    private Vector3 ParticlesInitialPos;

    void Awake()
    {
        // Children that are inactive are switched on during Awake so their own Awake runs, then
        // switched off again in Start.
        if (ArmoryWindow)
        {
            AwakeChildrenOf(ArmoryWindow);
        }

        initialPos = transform.position;
        ParticlesInitialPos = ArmoryParticles.position;
    }

    void Start()
    {
        InactiveListToInactive();
    }
    // Update is called once per frame
    void Update () {

        //Si no se esta apuntando rota sola
	    if (!touchZone.IsPressed())
	    {
	        transform.Rotate(transform.up, speed * Time.deltaTime * direction);
	    }
        //Si se esta apuntando
	    else
	    {
	        // Reads touch 0 while the zone is pressed; the drag direction sets which way automatic
	        // rotation continues after release.
	        float deltaPos = Input.GetTouch(0).deltaPosition.x;
            transform.Rotate(transform.up, -touchSpeed * deltaPos);

	        if (deltaPos < 0) direction = 1;
	        else if(deltaPos>0) direction = -1;
	    }

	    //Movimiento con scrollViewArmory
        if(ArmoryWindow)
        {
            // The model follows the scroll window scaled down by 150, so 300 units of scroll move
            // it 2 units. The particles follow unscaled.
            transform.position = new Vector3(transform.position.x, initialPos.y + ArmoryWindow.localPosition.y/150f, initialPos.z + ArmoryWindow.localPosition.x/150f);

            ArmoryParticles.position = new Vector3(ParticlesInitialPos.x, ParticlesInitialPos.y + ArmoryWindow.localPosition.y, ParticlesInitialPos.z + ArmoryWindow.localPosition.x);
        }
	}

    void AwakeChildrenOf(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);

            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
                listToInactive.Add(child.gameObject);

                // Recursion only descends into children that were inactive; active branches are
                // not walked.
                AwakeChildrenOf(child);
            }
        }
    }

    void InactiveListToInactive()
    {
        foreach (var currentObject in listToInactive)
        {
            currentObject.SetActive(false);
        }
        listToInactive.Clear();
    }
}
