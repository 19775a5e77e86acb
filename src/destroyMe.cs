using UnityEngine;

/// <summary>
/// Sits disabled on a monster's death effect. Enemigo01-04 enable it once they have detached the
/// effect from the dead monster; it then removes the effect after it has played.
/// </summary>
public class destroyMe : MonoBehaviour
{
    public float tiempo = 2f;

    // Start runs once the component is first enabled.
    void Start()
    {
        Invoke("destruir", tiempo);
    }

    void destruir()
    {
        Destroy(gameObject);
    }
}
