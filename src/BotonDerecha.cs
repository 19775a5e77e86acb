/*
 * Turns presses on the G03 button into spell actions through UIManager. A release within 1.2
 * seconds calls hechizo. A hold of 1.2 seconds calls hechizoHolded and switches the animator
 * between its First and Second states. The touched flag is set on press and cleared by whichever
 * outcome comes first, so each press gives one action at most. Presses are ignored while
 * pantallaBloqueada is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using UnityEngine;

public class BotonDerecha : EventTrigger
{

    UIManager manager;
    Animator animator;

    /// <summary>
    /// Stays true from an accepted press until it ends as a tap or a hold; conteo fires the hold
    /// only if it is still true.
    /// </summary>
    bool touched;

    int armaActual;

    IEnumerator rutina;

    // Start is called before the first frame update
    void Start()
    {

        animator = GameObject.Find("/Canvas/PanelInferior/G03").GetComponent<Animator>();

        manager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();

        animator.SetBool("First", true);
        armaActual = 1;
        // Set here so StopCoroutine in startLoading or stopLoading always has an enumerator to
        // stop.
        rutina = conteo();

    }

    public void stopLoading(){

        StopCoroutine(rutina);
        animator.SetBool("Hold", false);


    }

    public void startLoading(){
        // A running countdown is stopped before a new one starts, so each press is timed from its
        // own start.
        StopCoroutine(rutina);
        rutina = conteo();
        StartCoroutine(rutina);
        animator.SetBool("Hold", true);


    }

    public void loaded(){

        touched = false;

        stopLoading();

        manager.hechizoHolded();

        animator.SetBool("Hold", false);

        animator.SetBool("Pressed", false);

        if(armaActual == 1){

            armaActual = 2;
            animator.SetBool("First", false);
            animator.SetBool("Second", true);

        }else{

            armaActual = 1;
            animator.SetBool("First", true);
            animator.SetBool("Second", false);
            
        }

    }

    IEnumerator conteo(){

        yield return new WaitForSeconds(1.2f);

        if(touched){
            loaded();
        }

    }

    public override void OnPointerDown (PointerEventData data) 
    {

        if(manager.pantallaBloqueada){
            return;
        }

        touched = true;
        startLoading();
        animator.SetBool("Pressed", true);


    }
    
    public override void OnPointerUp (PointerEventData data) 
    {

        // A release while the screen is locked ends the press without the tap action.
        if(manager.pantallaBloqueada){
            touched = false;
        }

        if(touched){

            animator.SetBool("Pressed", false);
            touched = false;
            
        manager.hechizo();


        }

        

        stopLoading();

    }



    
 

}
