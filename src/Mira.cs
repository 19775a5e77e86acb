using UnityEngine;

/// <summary>
/// Animation-event target that switches the gun.
/// </summary>
public class Mira : MonoBehaviour
{
    GunManager gunmanager;

    // Start is called before the first frame update
    void Start()
    {
        gunmanager = GameObject.FindGameObjectWithTag("GunManager").GetComponent<GunManager>();
    }

    public void eventListener()
    {
        gunmanager.changeArma();
    }
}
