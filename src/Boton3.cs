/*
 * Runs the third menu button. A press sends index 3 to InfoManager2. select toggles its Selected
 * bool and flips Faded on Boton1 and Boton2. The animator sits on the B03 object, while the
 * sibling scripts come from the B children of B01 and B02.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Boton3 : EventTrigger {

    private InfoManager2 imanager;

    private Animator anim;
    private bool selected;
    private bool faded;

    private Boton1 boton1;
    private Boton2 boton2;

    // Use this for initialization
    void Start()
    {
        imanager = GameObject.Find("InfoManager2").GetComponent<InfoManager2>();

        anim = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B03").GetComponent<Animator>();
        boton1 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B01/B").GetComponent<Boton1>();
        boton2 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B02/B").GetComponent<Boton2>();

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

            // Siblings are faded in both branches, so one select then a deselect returns each
            // sibling's Faded bool to its starting value.
            boton1.fade();
            boton2.fade();
        }
        else
        {
            anim.SetBool("Selected", true);
            selected = true;

            boton1.fade();
            boton2.fade();
        }
    }

    public override void OnPointerDown(PointerEventData data)
    {
        imanager.select(3);
    }
}
