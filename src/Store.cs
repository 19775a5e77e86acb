/*
 * Store button that only plays its "Press" animation when InfoManager is unlocked. It neither sets
 * the lock nor changes screens on a press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Store : EventTrigger
{

    private InfoManager imanager;
    // Start is called before the first frame update
    void Start()
    {
        imanager = GameObject.Find("InfoManager").GetComponent<InfoManager>();
    }


    void loadScene()
    {
        SceneManager.LoadScene("Gameplay", LoadSceneMode.Single);
    }

    public override void OnPointerDown(PointerEventData data)
    {
        if (!imanager.pantallaBloqueada)
        {
            GetComponent<Animator>().SetTrigger("Press");
        }


    }
}
