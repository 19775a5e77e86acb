/*
 * Turns a press on a UI object into a scene change chosen by the object's game-object name,
 * through the InfoManager3 looked up at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Back : EventTrigger
{

    InfoManager3 imanager;

    private void Start()
    {
        imanager = GameObject.Find("InfoManager3").GetComponent<InfoManager3>();
    }

    public override void OnPointerDown(PointerEventData data) {
        if(!imanager.pantallaBloqueada) {
            if (name.Equals("Play"))
            {
                imanager.cambiarEscena("MenuGameplay");
            }
            else
            if (name.Equals("Play(MenuGameplay)"))
            {
                imanager.cambiarEscena("Gameplay");
            }
            else
            if (name.Equals("Back"))
            {
                imanager.cambiarEscena("PantallaPrincipal");
            }
            else
            if (name.Equals("Store"))
            {
                imanager.cambiarEscena("Store");
            }
            // This also runs for unmatched names, which animate and lock without changing scene.
            GetComponent<Animator>().SetTrigger("Press");
            imanager.pantallaBloqueada = true;
        }
    }
}
