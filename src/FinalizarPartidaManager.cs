/*
 * Runs an end-of-play screen sequence of five panels, with text in Spanish or English depending on
 * the system language. Each scene coroutine triggers Fadein on the screen animator, waits 0.5
 * seconds so the panel swap happens while the screen is covered, swaps panels and texts, then
 * triggers Fadeout. It keeps that scene's button disabled for a few more seconds. The public
 * toScene methods are the button handlers. Each disables the current button and starts the next
 * coroutine, so the panels advance strictly from one to five. getOut returns to MenuPrincipal, and
 * buyButton opens a store page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class FinalizarPartidaManager : MonoBehaviour
{
    public GameObject screenGO;
    Animator screen;

    public Text title;
    public Text title2;

    public GameObject firstScene;
    public GameObject secondScene;
    public GameObject thirdScene;
    public GameObject fourthScene;
    public GameObject fifthScene;

    [Space(20)]
    public Button scene01Button;
    public Button scene02Button;
    public Button scene03Button;
    public Button scene04Button;
    public Button scene05Button;

    [Space(20)]
    public GameObject[] monsters;

    [Space(20)]
    bool canTap;
    FXManager fxmanager;

    public Text detailsScene01;
    public Text detailsScene02;
    public Text detailsScene03;
    public Text detailsScene04;
    public Text detailsScene05;
    public Text buyText;

    void Start(){

        if(Application.systemLanguage == SystemLanguage.Spanish){

            title.text = "¡Gracias por jugar!";
            title2.text = "Con la versión completa puedes...";

        }else{

            title.text = "Thanks for playing!";
            title2.text = "With full version you can...";
            
        }

        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        // The overlay is activated first so its Animator can receive the first Fadeout.
        screenGO.SetActive(true);
        screen = screenGO.GetComponent<Animator>();

        secondScene.SetActive(false);
        thirdScene.SetActive(false);

        firstScene.SetActive(true);

        fourthScene.SetActive(false);
        fifthScene.SetActive(false);

        // Start shows only the first panel; the other four are hidden above.
        StartCoroutine(scene01());
    }

    IEnumerator scene01(){

        // Waits until the end of the first frame before setting text and triggering the first
        // fade.
        yield return new WaitForEndOfFrame();

        if(Application.systemLanguage == SystemLanguage.Spanish){

            detailsScene01.text = "Usar todas las funciones del gameplay";

        }else{

            detailsScene01.text = "Use all functions from gameplay";

        }

        scene01Button.interactable = false;

        screen.SetTrigger("Fadeout");

        // The button becomes usable 4 seconds after Fadeout is triggered, so it cannot be tapped
        // mid-fade.
        yield return new WaitForSeconds(4f);

        scene01Button.interactable = true;

    }

    public void toScene02(){

        // Disabled at once so repeated taps cannot start scene02 more than once.
        scene01Button.interactable = false;

        StartCoroutine(scene02());

    }

    IEnumerator scene02(){

        screen.SetTrigger("Fadein");
        yield return new WaitForSeconds(0.5f);

        if(Application.systemLanguage == SystemLanguage.Spanish){

            detailsScene02.text = "Obtener más armas, más lanzables y más hechizos para jugar";
            
        }else{

            detailsScene02.text = "Get more weapons, more launchers and more spells to play";

        }

        firstScene.SetActive(false);
        secondScene.SetActive(true);

        scene02Button.interactable = false;

        screen.SetTrigger("Fadeout");

        yield return new WaitForSeconds(6f);

        scene02Button.interactable = true;

    }

    public void toScene03(){

        scene02Button.interactable = false;

        StartCoroutine(scene03());
    }

    IEnumerator scene03(){
        

        screen.SetTrigger("Fadein");
        yield return new WaitForSeconds(0.5f);

        if(Application.systemLanguage == SystemLanguage.Spanish){

            detailsScene03.text = "Luchar con monstruos más poderosos";

        }else{

            detailsScene03.text = "Fight more powerful monsters";

        }

        scene03Button.interactable = false;

        secondScene.SetActive(false);
        thirdScene.SetActive(true);

        // The monsters appear 0.2 seconds apart. Counting the 0.5 second fade-in, Fadeout starts
        // 1.1 seconds after toScene03, and the button unlocks 6 seconds after that.
        monsters[0].SetActive(true);
        
        yield return new WaitForSeconds(0.2f);

        monsters[1].SetActive(true);

        yield return new WaitForSeconds(0.2f);

        monsters[2].SetActive(true);

        yield return new WaitForSeconds(0.2f);

        monsters[3].SetActive(true);

        screen.SetTrigger("Fadeout");

        yield return new WaitForSeconds(6f);

        scene03Button.interactable = true;

    }

    public void toScene04(){

        scene03Button.interactable = false;

        StartCoroutine(scene04());

    }

    IEnumerator scene04(){
        screen.SetTrigger("Fadein");
        yield return new WaitForSeconds(0.5f);

        scene04Button.interactable = false;
        
        thirdScene.SetActive(false);
        fourthScene.SetActive(true);

        for(int i = 0; i < monsters.Length; i++){
            // Every monster is hidden before leaving the third panel, so none shows on later
            // panels.
            monsters[i].SetActive(false);
        }

        if(Application.systemLanguage == SystemLanguage.Spanish){

            detailsScene04.text = "Desbloquear todo el contenido del juego y la experiencia de realidad aumentada, además de las futuras actualizaciones donde agregaremos más contenido: más armas y más modos de juego";

        }else{

            detailsScene04.text = "Unlock all the game's content and the augmented reality experience, also the future updates where we will be adding more content: more weapons and more game modes";

        }

        screen.SetTrigger("Fadeout");

        yield return new WaitForSeconds(4f);

        scene04Button.interactable = true;

    }

    public void toScene05(){

        scene04Button.interactable = false;

        StartCoroutine(scene05());

    }

    IEnumerator scene05(){

        screen.SetTrigger("Fadein");
        yield return new WaitForSeconds(0.5f);

        if(Application.systemLanguage == SystemLanguage.Spanish){

            // title2 is replaced here, so the heading set in Start only lasts through panels one
            // to four.
            title2.text = "Obtén la versión completa";
            buyText.text = "Comprar por USD 2.99";
            detailsScene05.text = "Monster Halt AR";

        }else{

            title2.text = "Get the complete version";
            buyText.text = "Buy for USD 2.99";
            detailsScene05.text = "Monster Halt AR";

        }

        fourthScene.SetActive(false);
        fifthScene.SetActive(true);

        scene05Button.interactable = false;

        screen.SetTrigger("Fadeout");

        yield return new WaitForSeconds(5.5f);

        scene05Button.interactable = true;
    }

    public void buyButton(){

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.monsterhaltar");

    }

    public void getOut(){

        // Disabling the last button keeps getOutEnu from being started twice.
        scene05Button.interactable = false;

        StartCoroutine(getOutEnu());

    }

    IEnumerator getOutEnu(){
        screen.SetTrigger("Fadein");
        // The scene loads only after the Fadein has covered the screen for 0.5 seconds.
        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene("MenuPrincipal");
    }

   





}
