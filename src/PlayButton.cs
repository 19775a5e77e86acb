using UnityEngine;

/// <summary>
/// UI button hook that starts the game through UIManager.
/// </summary>
public class PlayButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void iniciar()
    {
        GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>().iniciar(); 
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
