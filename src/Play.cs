/*
 * Handles presses on the menu buttons. It picks the target screen from the GameObject's name,
 * starts the transition through InfoManager.cambiarEscena, plays the press animation, and locks
 * InfoManager until the transition chain unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Play : EventTrigger
{
    private InfoManager imanager;
    private InfoManager2 imanager2;
    private FXManager fxmanager;
    // Start is called before the first frame update
    void Start()
    {
        imanager = GameObject.Find("InfoManager").GetComponent<InfoManager>();
        imanager2 = GameObject.Find("InfoManager2").GetComponent<InfoManager2>();
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();
    }


    public override void OnPointerDown(PointerEventData data)
    {
        if (!imanager.pantallaBloqueada)
        {
            if (name.Equals("Play"))
            {
                imanager.cambiarEscena("MenuGameplay");
            }
            else if (name.Equals("Play(MenuGameplay)"))
            {
                // With an incomplete loadout it returns before the animation and the lock, so the
                // button stays usable.
                if (!imanager2.itemsSeleccionados()) return;
                imanager.cambiarEscena("Gameplay");
            }
            else if (name.Equals("Back"))
            {
                imanager.cambiarEscena("PantallaPrincipal");
            }
            else if (name.Equals("Store"))
            {
                imanager.cambiarEscena("Store");
            }

            // The animation and the lock apply to any name, including names that match no branch.
            GetComponent<Animator>().SetTrigger("Press");

            imanager.pantallaBloqueada = true;
        }


    }
}
