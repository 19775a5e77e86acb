/*
 * Runs one of three menu buttons. A press reports index 1 to InfoManager2. select toggles this
 * button's Selected animator bool and flips the Faded state of the two sibling buttons, which
 * Start finds by fixed scene paths. The selected and faded fields mirror the bools this script
 * last set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Boton1 : EventTrigger {

    private InfoManager2 imanager;

    private Animator anim;
    private bool selected;
    private bool faded;

    private Boton2 boton2;
    private Boton3 boton3;

    // Use this for initialization
    void Start () {

        imanager = GameObject.Find("InfoManager2").GetComponent<InfoManager2>();

        anim = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B01").GetComponent<Animator>();
        boton2 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B02/B").GetComponent<Boton2>();
        boton3 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B03/B").GetComponent<Boton3>();

        selected = false;
        faded = true;
    }

    public void OnEnable()
    {
        selected = false;
        faded = true;
    }

    public void fade()
    {
        if (faded)
        {
            anim.SetBool("Faded", false);
            faded = false;
        }
        else
        {
            anim.SetBool("Faded", true);
            faded = true;
        }
    }

    public void select(int n)
    {
        if (selected)
        {
            anim.SetBool("Selected", false);
            selected = false;

            // Both branches call fade on the siblings, so every select flips them. Starting from
            // faded true, the first call sets them false and the second sets them true again.
            boton2.fade();
            boton3.fade();
        }
        else
        {
            anim.SetBool("Selected", true);
            selected = true;

            boton2.fade();
            boton3.fade();
        }
    }

    public override void OnPointerDown(PointerEventData data)
    {
        imanager.select(1);
    }
}
