/*
 * Play button that fades a full-screen overlay, saves the loadout at once and loads Gameplay two
 * seconds later. Setting InfoManager2's lock also blocks tab and item selection during the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Play2 : EventTrigger
{
    private InfoManager2 imanager;
    // Start is called before the first frame update
    void Start()
    {
        imanager = GameObject.Find("InfoManager2").GetComponent<InfoManager2>();
    }


    void loadScene()
    {
        SceneManager.LoadScene("Gameplay", LoadSceneMode.Single);
    }

    public override void OnPointerDown(PointerEventData data)
    {
        if (!imanager.pantallaBloqueada)
        {
            // Moving the overlay to the last sibling draws it above the other canvas children.
            GameObject.Find("/Canvas/FondoFade").transform.SetAsLastSibling();
            GetComponent<Image>().color = Color.gray;
            GameObject.Find("/Canvas/FondoFade").GetComponent<Animator>().SetTrigger("Fade");
            imanager.pantallaBloqueada = true;
            Invoke("loadScene", 2);
            imanager.save();
        }
    }

    /// <summary>
    /// Restores the color that the press turned gray.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        GetComponent<Image>().color = Color.white;
    }
}
