/*
 * Runs a Unity shop scene with three panels: a main panel of four category buttons, a list screen
 * for three item categories read from data.json in persistent storage, and a life screen whose
 * values come from PlayerPrefs. The button handlers set the shared pantallaBloqueada flag. For
 * panel changes they then start a chain of Invoke calls (cambiarEscena, continuarCambio,
 * cambiarPantalla, retornar) that swaps the active panels after short delays and clears the flag.
 * On the list screen, nPosicion indexes the item arrays, and datosActuales[nPosicion + 1] picks
 * the JSON entry shown. Purchases and upgrades change that node, rewrite the whole file, count the
 * money down in moneyAnim and add level points in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using SimpleJSON;

public class InfoManager3: MonoBehaviour {

    /// <summary>
    /// Input lock shared by arrowPressed, changeItem, buttonPressedScene1, buttonPressedScene2 and
    /// buyMoreLife, which all return at once while it is true. Each accepted press sets it. It is
    /// cleared by retornar after a panel change or item move, or at the end of moneyAnim after a
    /// payment, so only one transition or payment runs at a time.
    /// </summary>
    public bool pantallaBloqueada;

    /// <summary>
    /// Target name carried from cambiarEscena through the Invoke delays to continuarCambio and
    /// cambiarPantalla. "PantallaCorazon", "PantallaPrincipal" and "Pantalla2" each pick a branch,
    /// and any other value returns to the main panel.
    /// </summary>
    private string nuevaPantalla;
    /// <summary>
    /// Same object as the one whose Animator is cached in screen; continuarCambio fires its Fade
    /// trigger only when leaving the scene.
    /// </summary>
    private GameObject pantalla;
    /// <summary>
    /// Decides what the back arrow does: true leaves for the MenuPrincipal scene, false returns
    /// from a sub-screen to the main panel.
    /// </summary>
    private bool enPantallaPrincipal;
    private bool enPantalla2;
    /// <summary>
    /// scene1 is the main panel, scene2 the item list screen and scene3 the life screen; Start
    /// hides the last two so the main panel shows first.
    /// </summary>
    private GameObject scene1;
    private GameObject scene2;
    private GameObject scene3;

    /// <summary>
    /// Whole parsed data.json tree. datosActuales is one of its category arrays, so edits made
    /// through datosActuales change this same tree, and writing datos.ToString() back to the file
    /// stores them.
    /// </summary>
    private JSONNode datos;

    /// <summary>
    /// Category chosen on the main panel: 1 reads "Hechizos", 2 "Lanzables", 3 "Armas", and 4 opens
    /// the life screen. The number is also pasted into object paths such as "Lista0" + n and
    /// "Buttons0" + n, so it must match those names.
    /// </summary>
    private int tipoSeleccionado;
    /// <summary>
    /// Cached balance from the "Xp" PlayerPrefs key; the affordability checks compare against it,
    /// and moneyAnim lowers it and writes it back.
    /// </summary>
    private int dinero;
    private int botonSeleccionado;

    // Variables de nivel 2
    private RectTransform[] itemsActuales;
    /// <summary>
    /// Unlocked image of the item at nPosicion; its Animator bool "Faded" set to true shows it and
    /// false hides it.
    /// </summary>
    private RectTransform itemActual;

    /// <summary>
    /// Locked counterparts of the list items, sorted out in cambiarPantalla as the children whose
    /// names are not two characters long.
    /// </summary>
    private RectTransform[] itemsActualesBloqueados;
    private RectTransform itemActualBloqueado;

    /// <summary>
    /// Number of positions in the open list; changeItem keeps nPosicion between 0 and nLimite - 1.
    /// </summary>
    private int nLimite;
    /// <summary>
    /// Zero-based position in the item arrays. The matching JSON entry is nPosicion + 1, because
    /// the screen starts at datosActuales[1]; for example, position 0 shows entry 1.
    /// </summary>
    private int nPosicion;

    /// <summary>
    /// Array node of the open category inside datos; each entry holds fields such as comprado,
    /// costo, nivel and nivelJugador that the handlers read and change.
    /// </summary>
    private JSONNode datosActuales;

    /// <summary>
    /// bPurchase is the BP buy button, tLock the text showing the required player level, and
    /// candado the padlock image. The list screen assigns these only for categories 1 and 3
    /// (bPurchase for 3 as well).
    /// </summary>
    private GameObject bPurchase;
    private GameObject tLock;
    private GameObject candado;

    /// <summary>
    /// B01 is the main upgrade button of the open category. B02 is the second button: unit purchase
    /// for category 2 and magazine upgrade for category 3.
    /// </summary>
    private GameObject B01;
    private GameObject B02;

    private FXManager fxmanager;

    /// <summary>
    /// Animator of the full-screen cover: "Fadeout" reveals the scene on start and "Fadein" covers
    /// it before the scene change.
    /// </summary>
    private Animator screen;

    // Start is called before the first frame update
    void Start() {
        screen = GameObject.Find("/Canvas/Pantalla").GetComponent<Animator>();
        screen.SetTrigger("Fadeout");

        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        fxmanager.playClipFromPrefs(0, "mainsong");

        // Se obtiene la pantalla de entrada y salida
        pantalla = GameObject.Find("/Canvas/Pantalla");

        // El script sólo funciona en la pantalla principal
        enPantallaPrincipal = true;
        enPantalla2 = false;

        // Se obtienen las pantallas
        scene1 = GameObject.Find("/Canvas/mainScene");
        scene2 = GameObject.Find("/Canvas/secondScene");
        scene3 = GameObject.Find("/Canvas/thirdScene");

        scene2.SetActive(false);
        scene3.SetActive(false);

        // File.ReadAllText throws when data.json is absent, so the file must already exist in
        // persistentDataPath when this scene loads.
        datos = JSON.Parse(File.ReadAllText(Application.persistentDataPath + "/data.json"));

        // PlayerPrefs.GetInt returns 0 for a missing key, so a new player starts with a balance of
        // 0.
        dinero = PlayerPrefs.GetInt("Xp");

        GameObject.Find("/Canvas/PanelSuperior/Experiencia/Circulo/Texto").GetComponent<Text>().text = PlayerPrefs.GetInt("Nivel").ToString();
        GameObject.Find("/Canvas/PanelInferior/Dinero/Texto").GetComponent<Text>().text = dinero.ToString();

        // Only one title stays active: TEs for a Spanish system language and TEn for every other
        // language.
        if (Application.systemLanguage == SystemLanguage.Spanish) {
            GameObject.Find("/Canvas/PanelSuperior/Titulo/TEn").SetActive(false);
        } else {
            GameObject.Find("/Canvas/PanelSuperior/Titulo/TEs").SetActive(false);
        }

        alterarBarraNivel();
    }


    /// <summary>
    /// Slides a masked bar image to show progress toward the next level: at an x offset of minus
    /// its width it is fully hidden, and it moves right by the percentage of points earned.
    /// </summary>
    private void alterarBarraNivel() {

        RectTransform barraLuzTr = GameObject.Find("/Canvas/PanelSuperior/Experiencia/Barra/BarraLuzMask/BarraLuz").GetComponent<RectTransform>();

        float width = barraLuzTr.rect.width * -1.0f;

        int puntosActuales = PlayerPrefs.GetInt("PuntosNivel");

        // Points needed for the next level are 1000 * (Nivel + 1), and dividing by 100 gives one
        // percent of that amount; at Nivel 2 this is 3000 / 100 = 30.
        int valorEntreCentenas = (PlayerPrefs.GetInt("Nivel") + 1) * 1000 / 100;

        // Both operands are int, so the division truncates before the float assignment: 450 points
        // / 30 gives 15, and 459 points also gives 15.
        float porcentajeActual = puntosActuales / valorEntreCentenas;

        // With a bar 200 units wide at 15 percent, the offset becomes -200 + 200 * 0.15 = -170, so
        // 30 units of the bar show.
        width += barraLuzTr.rect.width * (porcentajeActual / 100);

        barraLuzTr.anchoredPosition = new Vector2(width, barraLuzTr.anchoredPosition.y);

        GameObject.Find("/Canvas/PanelSuperior/Experiencia/Circulo/Texto").GetComponent<Text>().text = PlayerPrefs.GetInt("Nivel").ToString();

    }

    /// <summary>
    /// Releases the input lock; cambiarPantalla and changeItem schedule it with Invoke so presses
    /// stay blocked while their animations play.
    /// </summary>
    private void retornar() {
        pantallaBloqueada = false;
    }

    /// <summary>
    /// Covers the screen, waits half a second for the fade to finish, then loads the MenuPrincipal
    /// scene.
    /// </summary>
    IEnumerator salir() {
        screen.SetTrigger("Fadein");

        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene("MenuPrincipal");
    }

    /// <summary>
    /// Last step of the panel-change chain; it runs about 0.6 seconds after cambiarEscena (0.35
    /// plus 0.25) and reads nuevaPantalla and tipoSeleccionado as they are at that moment.
    /// </summary>
    private void cambiarPantalla() {

        // Duplico el tiempo de transición para los botones
        Invoke("retornar", 0.5f);

        // Life screen: shows the current life price, the number of lives with a " u" suffix and
        // the life upgrade level, all read from PlayerPrefs.
        if (nuevaPantalla.Equals("PantallaCorazon")) {

            scene1.SetActive(false);
            scene3.SetActive(true);

            GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/P").GetComponent<Text>().text = PlayerPrefs.GetInt("costoVida").ToString();
            GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/U").GetComponent<Text>().text = PlayerPrefs.GetInt("Vidas").ToString() + " u";
            GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/C/Texto").GetComponent<Text>().text = PlayerPrefs.GetInt("nivelVida").ToString();
        } else if (nuevaPantalla.Equals("PantallaPrincipal")) {
            // Leaving the scene: stops the main song through FXManager, sets the "MG" key to 0 and
            // starts the fade-and-load coroutine.
            fxmanager.stopClipAndSave(0, "mainsong");

            PlayerPrefs.SetInt("MG", 0);
            StartCoroutine(salir());
        } else if (nuevaPantalla.Equals("Pantalla2")) {
            scene1.SetActive(false);
            scene2.SetActive(true);

            // All three lists are hidden first, so only the list of the chosen category stays
            // visible.
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Lista01").SetActive(false);
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Lista02").SetActive(false);
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Lista03").SetActive(false);

            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Lista0" + tipoSeleccionado).SetActive(true);

            // GetComponentsInChildren returns the list object's own RectTransform first, followed
            // by every active descendant at any depth; the loops below start at 1 to skip the list
            // itself.
            RectTransform[] items = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Lista0" + tipoSeleccionado).GetComponentsInChildren<RectTransform>();

            // Categories 1 and 3 are sized as pairs of unlocked and locked images, so 13
            // RectTransforms give 12 children and 6 slots in each array; category 2 keeps all 12
            // children as unlocked items.
            if (tipoSeleccionado == 2) {
                itemsActuales = new RectTransform[items.Length - 1];
            } else {
                itemsActuales = new RectTransform[(items.Length - 1) / 2];
            }

            itemsActualesBloqueados = new RectTransform[(items.Length - 1) / 2];

            int counter = 1;
            int counter2 = 1;
            for (int i = 1; i < items.Length; i++) {
                // A two-character name marks an unlocked image and any other name a locked one;
                // each counter starts at 1, so counter - 1 is the next free slot.
                if (items[i].name.Length == 2) {

                    itemsActuales[counter - 1] = items[i];
                    counter++;
                } else {
                    itemsActualesBloqueados[counter2 - 1] = items[i];
                    counter2++;
                }
            }

            // Positions equal the number of pairs for categories 1 and 3, and every child for
            // category 2; in the example above that is 6 or 12.
            nLimite = (items.Length - 1) / 2;

            if (tipoSeleccionado == 2) {
                nLimite = items.Length - 1;
            }

            nPosicion = 0;

            itemActualBloqueado = itemsActualesBloqueados[0];
            itemActual = itemsActuales[0];

            // The first item starts visible and every other unlocked image is reset to faded out,
            // clearing any state left from a previous visit.
            itemActual.GetComponent<Animator>().SetBool("Faded", true);

            for (int i = 1; i < itemsActuales.Length; i++) {

                itemsActuales[i].GetComponent<Animator>().SetBool("Faded", false);
            }

            // Categories 1 and 3 also hide every locked image from index 1 onward; for category 2,
            // item 1 is set to false again.
            if (tipoSeleccionado != 2) {
                for (int i = 1; i < itemsActuales.Length; i++) {
                    itemsActualesBloqueados[i].GetComponent<Animator>().SetBool("Faded", false);
                }
            } else {
                itemsActuales[1].GetComponent<Animator>().SetBool("Faded", false);
            }

            // As with the lists, all three button sets are hidden and only the one for the chosen
            // category is shown.
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons01").SetActive(false);
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons02").SetActive(false);
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons03").SetActive(false);

            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado).SetActive(true);

            string parent = "/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/";

            B01 = GameObject.Find(parent + "B01");

            if (tipoSeleccionado == 1) {

                // Spells: when entry 1 is not bought, its locked image and the buy button with its
                // cost are shown. Otherwise the B01 upgrade panel shows level, duration in seconds
                // and upgrade price.
                datosActuales = datos["Hechizos"];

                bPurchase = GameObject.Find(parent + "BP");

                tLock = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons01/Lock");
                candado = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Candado");

                tLock.SetActive(false);

                if (datosActuales[1]["comprado"] == false) {
                    itemActualBloqueado.GetComponent<Animator>().SetBool("Faded", true);
                    itemActual.GetComponent<Animator>().SetBool("Faded", false);

                    bPurchase.SetActive(true);
                    B01.SetActive(false);

                    GameObject.Find(parent + "BP/Text").GetComponent<Text>().text = datosActuales[1]["costo"];

                } else {
                    bPurchase.SetActive(false);

                    B01.SetActive(true);

                    GameObject.Find(parent + "B01/IP/N").GetComponent<Text>().text = datosActuales[1]["nivel"];
                    GameObject.Find(parent + "B01/U").GetComponent<Text>().text = datosActuales[1]["duracion"] + "s";
                    GameObject.Find(parent + "B01/P").GetComponent<Text>().text = datosActuales[1]["costoMejora"];

                    // Level 10 is the upgrade cap (buttonPressedScene2 rejects a level of 10 or
                    // more), so the price label reads "- " instead of a number.
                    if (datosActuales[1]["nivel"] == 10) {
                        GameObject.Find(parent + "B01/P").GetComponent<Text>().text = "- ";
                    }
                }
            } else if (tipoSeleccionado == 2) {

                // Throwables have no buy step here: the upgrade panel and the unit counter C show
                // straight from entry 1, and B02/B shows the price of one unit.
                datosActuales = datos["Lanzables"];

                B02 = GameObject.Find(parent + "B02");

                GameObject.Find(parent + "B01/IP/N").GetComponent<Text>().text = datosActuales[1]["nivel"];
                GameObject.Find(parent + "B01/U").GetComponent<Text>().text = datosActuales[1]["dano"] + " p";
                GameObject.Find(parent + "B01/P").GetComponent<Text>().text = datosActuales[1]["costoMejora"];
                GameObject.Find(parent + "B02/B/Texto").GetComponent<Text>().text = datosActuales[1]["costo"];
                GameObject.Find(parent + "C/Texto").GetComponent<Text>().text = datosActuales[1]["cantidad"];

                if (datosActuales[1]["nivel"] == 10) {
                    GameObject.Find(parent + "B01/P").GetComponent<Text>().text = "- ";
                }

            } else if (tipoSeleccionado == 3) {

                // Weapons: entry 1 is shown as owned with its damage upgrade row, without reading
                // comprado, and the B02 magazine row starts as dashes.
                datosActuales = datos["Armas"];

                bPurchase = GameObject.Find(parent + "BP");

                bPurchase.SetActive(false);
                B01.SetActive(true);

                tLock = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons03/Lock");
                candado = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelLista/Candado");


                tLock.SetActive(false);
                candado.SetActive(false);

                B02 = GameObject.Find(parent + "B02");

                B02.SetActive(true);

                GameObject.Find(parent + "B01/IP/N").GetComponent<Text>().text = datosActuales[1]["nivelDano"];
                GameObject.Find(parent + "B01/U").GetComponent<Text>().text = datosActuales[1]["dano"] + " p";
                GameObject.Find(parent + "B01/P").GetComponent<Text>().text = datosActuales[1]["costoDano"];

                GameObject.Find(parent + "B02/IP/N").GetComponent<Text>().text = "-";
                GameObject.Find(parent + "B02/U").GetComponent<Text>().text = "- u";
                GameObject.Find(parent + "B02/P").GetComponent<Text>().text = "- ";

                if (datosActuales[1]["nivelDano"] == 10) {
                    GameObject.Find(parent + "B01/P").GetComponent<Text>().text = "- ";
                }
            }
        } else {
            // Every other target name, including "Pantalla1" from arrowPressed, hides both
            // sub-screens and shows the main panel again.
            scene2.SetActive(false);
            scene3.SetActive(false);

            scene1.SetActive(true);
        }
    }

    /// <summary>
    /// The cover fade starts only when leaving the scene, so it runs during the 0.25-second wait
    /// before cambiarPantalla swaps the panels.
    /// </summary>
    private void continuarCambio() {

        if (nuevaPantalla.Equals("PantallaPrincipal")) {

            pantalla.GetComponent<Animator>().SetTrigger("Fade");
        }

        Invoke("cambiarPantalla", 0.25f);
    }

    // Método que realiza la animación del cambio de sección
    public void cambiarEscena(string p) {
        nuevaPantalla = p;

        Invoke("continuarCambio", 0.35f);
    }

    public void arrowPressed(int n) {

        if (pantallaBloqueada) {
            return;
        }

        pantallaBloqueada = true;

        fxmanager.playClip(5);

        // From the main panel the arrow leaves the scene and saves PlayerPrefs first. From a
        // sub-screen it sets the flags back and passes a name that falls through to the
        // return-to-main branch of cambiarPantalla.
        if (enPantallaPrincipal) {
            cambiarEscena("PantallaPrincipal");

            PlayerPrefs.Save();

        } else {
            enPantalla2 = false;
            enPantallaPrincipal = true;

            cambiarEscena("Pantalla1");

        }
    }

    /// <summary>
    /// Called 0.25 seconds after changeItem moves to an owned item, so the previous image fades out
    /// before the new one fades in.
    /// </summary>
    private void keepChanging() {
        itemActual.GetComponent<Animator>().SetBool("Faded", true);
    }

    /// <summary>
    /// Refreshes the button labels for the entry at nPosicion. It looks children up by name, and
    /// Dictionary.Add throws on a repeated key, so every name under B01, including "B01" itself,
    /// must be unique.
    /// </summary>
    private void cambiarInformacion() {

        string parent = "/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/";

        RectTransform[] itemsButton1 = GameObject.Find(parent + "B01").GetComponentsInChildren<RectTransform>();

        Dictionary<string, GameObject> disccionarioItems1 = new Dictionary<string, GameObject>();

        for (int i = 0; i < itemsButton1.Length; i++) {
            disccionarioItems1.Add(itemsButton1[i].name, itemsButton1[i].gameObject);
        }

        if (tipoSeleccionado == 1) {

            // An unbought spell hides both the buy and upgrade buttons first. If its nivelJugador
            // is above the player's "Nivel", only the required-level text shows, in Spanish or
            // English. Otherwise the buy button returns with its cost.
            if (datosActuales[nPosicion + 1]["comprado"] == false) {

                bPurchase.SetActive(false);
                disccionarioItems1["B01"].SetActive(false);

                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    tLock.SetActive(true);
                    if (Application.systemLanguage == SystemLanguage.Spanish) {
                        tLock.GetComponent<Text>().text = "Nivel " + datosActuales[nPosicion + 1]["nivelJugador"];
                    } else {
                        tLock.GetComponent<Text>().text = "Level " + datosActuales[nPosicion + 1]["nivelJugador"];
                    }
                } else {
                    candado.SetActive(false);
                    tLock.SetActive(false);

                    bPurchase.SetActive(true);

                    // Re-enables clicks on the buy button, because buttonPressedScene2 turns
                    // raycastTarget off after each purchase.
                    GameObject.Find(parent + "BP").GetComponent<Image>().raycastTarget = true;
                    GameObject.Find(parent + "BP/Text").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costo"];
                }



            } else {
                bPurchase.SetActive(false);
                disccionarioItems1["B01"].SetActive(true);

                disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivel"];
                disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["duracion"] + "s";
                disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoMejora"];

                if (datosActuales[nPosicion + 1]["nivel"] == 10) {
                    disccionarioItems1["P"].GetComponent<Text>().text = " -";
                }
            }
        } else if (tipoSeleccionado == 2) {

            // Throwables always show the upgrade panel plus the unit price and current count of
            // the new entry.
            disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivel"];
            disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["dano"] + "p";
            disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoMejora"];

            GameObject.Find(parent + "B02/B/Texto").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costo"];
            GameObject.Find(parent + "C/Texto").GetComponent<Text>().text = datosActuales[nPosicion + 1]["cantidad"];

            if (datosActuales[nPosicion + 1]["nivel"] == 10) {
                disccionarioItems1["P"].GetComponent<Text>().text = " -";
            }

        } else if (tipoSeleccionado == 3) {

            // An unbought weapon also hides the B02 magazine button. tLock only gets new text
            // here; changeItem has already set whether it is visible.
            if (datosActuales[nPosicion + 1]["comprado"] == false) {

                bPurchase.SetActive(false);

                GameObject.Find(parent + "B02").SetActive(false);

                disccionarioItems1["B01"].SetActive(false);

                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    if (Application.systemLanguage == SystemLanguage.Spanish) {
                        tLock.GetComponent<Text>().text = "Nivel " + datosActuales[nPosicion + 1]["nivelJugador"];
                    } else {
                        tLock.GetComponent<Text>().text = "Level " + datosActuales[nPosicion + 1]["nivelJugador"];
                    }
                } else {

                    bPurchase.SetActive(true);

                    GameObject.Find(parent + "BP").GetComponent<Image>().raycastTarget = true;
                    GameObject.Find(parent + "BP/Text").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costo"];
                }
            } else {

                bPurchase.SetActive(false);
                disccionarioItems1["B01"].SetActive(true);

                GameObject.Find(parent + "B02").SetActive(true);

                disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelDano"];
                disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["dano"] + "p";
                disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoDano"];

                GameObject.Find(parent + "B02/IP/N").GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelCargador"];
                GameObject.Find(parent + "B02/U").GetComponent<Text>().text = datosActuales[nPosicion + 1]["cargador"] + "u";
                GameObject.Find(parent + "B02/P").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoCargador"];

                // A cargador value of -1 marks a weapon with no magazine upgrade; its row shows
                // dashes, and buttonPressedScene2 refuses that upgrade.
                if (datosActuales[nPosicion + 1]["cargador"] == -1) {
                    GameObject.Find(parent + "B02/IP/N").GetComponent<Text>().text = "-";
                    GameObject.Find(parent + "B02/U").GetComponent<Text>().text = "- u";
                    GameObject.Find(parent + "B02/P").GetComponent<Text>().text = "- ";
                }

                // The damage and magazine upgrades are capped separately at level 10, and each cap
                // replaces only its own price label.
                if (datosActuales[nPosicion + 1]["nivelDano"] == 10) {
                    disccionarioItems1["P"].GetComponent<Text>().text = "- ";
                }

                if (datosActuales[nPosicion + 1]["nivelCargador"] == 10) {
                    GameObject.Find(parent + "B02/P").GetComponent<Text>().text = "- ";
                }
            }
        }
    }

    /// <summary>
    /// n == 0 moves to the previous item and any other value to the next. The first block undoes
    /// the look of the item being left, the second applies the look of the new one, and then the
    /// labels are refreshed.
    /// </summary>
    public void changeItem(int n) {

        if (pantallaBloqueada) {
            return;
        }

        if (n == 0) {
            if (nPosicion > 0) {

                fxmanager.playClip(3);

                pantallaBloqueada = true;

                // Undo for the item being left: a level-locked item loses its padlock and level
                // text, and an unbought one fades out its locked image.
                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    candado.SetActive(false);
                    tLock.SetActive(false);
                } else if (datosActuales[nPosicion + 1]["comprado"] == false) {
                    itemActualBloqueado.GetComponent<Animator>().SetBool("Faded", false);
                }

                nPosicion--;

                itemActual.GetComponent<Animator>().SetBool("Faded", false);



                itemActual = itemsActuales[nPosicion];

                // Category 2 keeps no locked images, so its itemActualBloqueado is not moved.
                if (tipoSeleccionado != 2) {
                    itemActualBloqueado = itemsActualesBloqueados[nPosicion];

                }

                // Look for the new item: padlock and level text when the player's level is too
                // low, the locked image when it is affordable but unbought, or the unlocked image
                // after a short delay when owned.
                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    candado.SetActive(true);
                    tLock.SetActive(true);
                } else if (datosActuales[nPosicion + 1]["comprado"] == false) {


                    itemActualBloqueado.GetComponent<Animator>().SetBool("Faded", true);
                } else {

                    Invoke("keepChanging", 0.25f);
                }
            } else {
                return;
            }
        } else {
            // With nLimite 6 the positions run from 0 to 5, so a next press at position 5 does
            // nothing and leaves the lock unset.
            if (nPosicion < nLimite - 1) {
                fxmanager.playClip(3);

                pantallaBloqueada = true;

                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    candado.SetActive(false);
                    tLock.SetActive(false);
                } else if (datosActuales[nPosicion + 1]["comprado"] == false) {
                    itemActualBloqueado.GetComponent<Animator>().SetBool("Faded", false);
                }

                nPosicion++;



                itemActual.GetComponent<Animator>().SetBool("Faded", false);

                itemActual = itemsActuales[nPosicion];

                if (tipoSeleccionado != 2) {
                    itemActualBloqueado = itemsActualesBloqueados[nPosicion];

                }

                if (datosActuales[nPosicion + 1]["nivelJugador"] > PlayerPrefs.GetInt("Nivel")) {
                    candado.SetActive(true);
                    tLock.SetActive(true);
                } else if (datosActuales[nPosicion + 1]["comprado"] == false) {


                    itemActualBloqueado.GetComponent<Animator>().SetBool("Faded", true);
                } else {

                    Invoke("keepChanging", 0.25f);

                }
            } else {
                return;
            }
        }

        // Labels change at once, while the lock is released 0.3 seconds later, after the fades.
        cambiarInformacion();

        Invoke("retornar", 0.3f);
    }


    /// <summary>
    /// Fades out the four main panel buttons; buttonPressedScene1 schedules it 0.25 seconds after a
    /// press so the click sound and press can play first.
    /// </summary>
    private void hideButtons() {
        GameObject.Find("/Canvas/mainScene/PanelMedio/B01").GetComponent<Animator>().SetTrigger("Fade");
        GameObject.Find("/Canvas/mainScene/PanelMedio/B02").GetComponent<Animator>().SetTrigger("Fade");
        GameObject.Find("/Canvas/mainScene/PanelMedio/B03").GetComponent<Animator>().SetTrigger("Fade");
        GameObject.Find("/Canvas/mainScene/PanelMedio/B04/Imagen").GetComponent<Animator>().SetTrigger("Fade");
    }

    public void buttonPressedScene1(int n) {

        if (pantallaBloqueada) {
            return;
        }

        pantallaBloqueada = true;

        botonSeleccionado = n;

        // Button 4 opens the life screen and buttons 1 to 3 open the list screen for that
        // category.
        if (n == 4) {
            enPantallaPrincipal = false;
            cambiarEscena("PantallaCorazon");

            tipoSeleccionado = n;
        } else {
            enPantalla2 = true;
            enPantallaPrincipal = false;

            cambiarEscena("Pantalla2");

            // Setting tipoSeleccionado after cambiarEscena works because cambiarEscena only
            // schedules the change; cambiarPantalla reads the value later.
            tipoSeleccionado = n;
        }

        fxmanager.playClip(4);

        Invoke("hideButtons", 0.25f);


    }

    /// <summary>
    /// Invoked 0.5 seconds after a purchase so the buy button's "Bought" animation plays first. It
    /// then shows the upgrade row for the just-bought entry: duration fields for spells, damage
    /// fields for other categories.
    /// </summary>
    private void setBActive() {
        B01.SetActive(true);

        if (tipoSeleccionado == 1) {

            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/U").GetComponent<Text>().text = datosActuales[nPosicion + 1]["duracion"] + "s";
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/IP/N").GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivel"];
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/P").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoMejora"];
        } else {
            print(datosActuales[nPosicion + 1]);

            print(datosActuales[nPosicion + 1]["nivelDano"]);

            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/U").GetComponent<Text>().text = datosActuales[nPosicion + 1]["dano"] + "p";
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/IP/N").GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelDano"];
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01/P").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoDano"];
        }

        // Any exception in the B02 block, such as from a B02 field never assigned (only categories
        // 2 and 3 set it) or a missing child, is discarded, so the B01 update above still stands.
        try {
            B02.SetActive(true);

            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02/IP/N").GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelCargador"];
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02/U").GetComponent<Text>().text = datosActuales[nPosicion + 1]["cargador"] + "u";
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02/P").GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoCargador"];
        } catch (System.Exception) {
        }
    }

    /// <summary>
    /// Counts the shown balance down by 10 every 0.02 seconds, then shows the exact result. For a
    /// balance of 1000 and a cost of 25 it shows 990, 980 and 970, then 975. A cost of 0 or less
    /// skips the loop.
    /// </summary>
    IEnumerator moneyAnim(int n) {
        int cantidad = dinero - n;

        int original = dinero;

        Text tDinero = GameObject.Find("/Canvas/PanelInferior/Dinero/Texto").GetComponent<Text>();
        while (original > cantidad) {
            yield return new WaitForSeconds(0.02f);

            original -= 10;

            tDinero.text = original.ToString();
        }

        tDinero.text = cantidad.ToString();

        // dinero changes only here, at the end, so the lock is cleared here too and no other
        // payment can check the old balance while the count runs.
        dinero = cantidad;

        PlayerPrefs.SetInt("Xp", dinero);

        pantallaBloqueada = false;
    }

    /// <summary>
    /// n == 0 buys the current item, -1 buys one more unit, 1 upgrades the B01 stat of the
    /// category, and any other value upgrades the weapon magazine on B02.
    /// </summary>
    public void buttonPressedScene2(int n) {

        if (pantallaBloqueada) {
            return;
        }

        if (n == 0) {
            if (datosActuales[nPosicion + 1]["costo"] > dinero) {
                return;
            }

            fxmanager.playClip(2);

            // The buy button plays its particles and "Bought" animation and stops taking clicks
            // until cambiarInformacion re-enables it for another unbought item.
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/BP/PS").GetComponent<ParticleSystem>().Play();
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/BP").GetComponent<Animator>().SetTrigger("Bought");
            GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/BP").GetComponent<Image>().raycastTarget = false;

            string key = string.Empty;

            if (tipoSeleccionado == 1) {
                key = "Hechizos";
            } else if (tipoSeleccionado == 2) {
                key = "Lanzables";
            } else if (tipoSeleccionado == 3) {
                key = "Armas";
            }

            // The key string matches tipoSeleccionado; setting comprado inside datos means the
            // file write below stores the purchase.
            datos[key][nPosicion + 1]["comprado"] = true;
            datosActuales = datos[key];

            // Swaps the locked image for the unlocked one of the bought item.
            itemActualBloqueado.gameObject.GetComponent<Animator>().SetBool("Faded", false);
            itemActual.gameObject.SetActive(true);

            itemActual.gameObject.GetComponent<Animator>().SetBool("Faded", true);

            File.WriteAllText(Application.persistentDataPath + "/data.json", datos.ToString());

            // The lock is set before moneyAnim starts, and moneyAnim clears it when the count
            // ends.
            pantallaBloqueada = true;

            StartCoroutine(moneyAnim(datosActuales[nPosicion + 1]["costo"]));

            Invoke("setBActive", 0.5f);

            // Each paid action adds 50 level points. When the total would reach 1000 * (Nivel +
            // 1), the level goes up and points reset to 0, and any excess is dropped: at Nivel 0
            // with 950 points, 1000 >= 1000 gives level 1 with 0 points.
            if (PlayerPrefs.GetInt("PuntosNivel") + 50 >= 1000 * (PlayerPrefs.GetInt("Nivel") + 1)) {
                PlayerPrefs.SetInt("PuntosNivel", 0);
                PlayerPrefs.SetInt("Nivel", PlayerPrefs.GetInt("Nivel") + 1);
            } else {
                PlayerPrefs.SetInt("PuntosNivel", PlayerPrefs.GetInt("PuntosNivel") + 50);
            }

            alterarBarraNivel();

            PlayerPrefs.Save();


        } else {
            if (n == -1) {
                // Units are capped at 20, and the purchase is refused when the cost is above the
                // balance; the second check also refuses counts above 20.
                if (datosActuales[nPosicion + 1]["costo"] > dinero || datosActuales[nPosicion + 1]["cantidad"] == 20) {
                    return;
                }

                if (datosActuales[nPosicion + 1]["cantidad"] + 1 > 20) {
                    return;
                }

                fxmanager.playClip(2);

                GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02/PS").GetComponent<ParticleSystem>().Play();
                // The unit count is raised in the shared JSON tree, shown in the C counter and
                // written to the file after the payment coroutine starts.
                datosActuales[nPosicion + 1]["cantidad"] = datosActuales[nPosicion + 1]["cantidad"] + 1;

                GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/C/Texto").GetComponent<Text>().text = datosActuales[nPosicion + 1]["cantidad"];
                pantallaBloqueada = true;

                StartCoroutine(moneyAnim(datosActuales[nPosicion + 1]["costo"]));

                File.WriteAllText(Application.persistentDataPath + "/data.json", datos.ToString());
            } else {
                if (n == 1) {
                    if (tipoSeleccionado == 1) {

                        // Each category checks its own upgrade price against the balance and
                        // refuses upgrades at level 10 or more; weapons use the separate damage
                        // price and level fields.
                        if (datosActuales[nPosicion + 1]["costoMejora"] > dinero) {
                            return;
                        }

                        if (datosActuales[nPosicion + 1]["nivel"] >= 10) {
                            return;
                        }


                    } else if (tipoSeleccionado == 2) {

                        if (datosActuales[nPosicion + 1]["costoMejora"] > dinero) {
                            return;
                        }

                        if (datosActuales[nPosicion + 1]["nivel"] >= 10) {
                            return;
                        }

                    } else if (tipoSeleccionado == 3) {

                        if (datosActuales[nPosicion + 1]["costoDano"] > dinero) {
                            return;
                        }

                        if (datosActuales[nPosicion + 1]["nivelDano"] >= 10) {
                            return;
                        }

                    }

                    fxmanager.playClip(1);

                    pantallaBloqueada = true;

                    // Maps every object under this category's B01 by name, so the press animation,
                    // particles and labels can be reached through short keys.
                    Dictionary<string, GameObject> disccionarioItems1 = new Dictionary<string, GameObject>();
                    RectTransform[] itemsButton1 = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B01").GetComponentsInChildren<RectTransform>();

                    for (int i = 0; i < itemsButton1.Length; i++) {
                        disccionarioItems1.Add(itemsButton1[i].name, itemsButton1[i].gameObject);
                    }

                    disccionarioItems1["B01"].GetComponent<Animator>().SetTrigger("Pressed");
                    disccionarioItems1["PS"].GetComponent<ParticleSystem>().Play();

                    int costo = 0;

                    if (tipoSeleccionado == 1) {
                        // The price is taken before it rises, so the player pays the old price.
                        // Spells then add costo to the next price (costo 100 and costoMejora 150
                        // make the next price 250) and half a second of duration.
                        costo = datosActuales[nPosicion + 1]["costoMejora"];

                        datosActuales[nPosicion + 1]["costoMejora"] = datosActuales[nPosicion + 1]["costoMejora"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["costo"]);

                        datosActuales[nPosicion + 1]["duracion"] = datosActuales[nPosicion + 1]["duracion"] + 0.5;
                        datosActuales[nPosicion + 1]["nivel"] = datosActuales[nPosicion + 1]["nivel"] + 1;

                        disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivel"];
                        disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["duracion"] + " s";
                        disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoMejora"];

                        if (datosActuales[nPosicion + 1]["nivel"] == 10) {
                            disccionarioItems1["P"].GetComponent<Text>().text = "- ";
                        }
                    } else if (tipoSeleccionado == 2) {

                        costo = datosActuales[nPosicion + 1]["costoMejora"];

                        // Throwables add three times costo to the next price and ceil(danoOriginal
                        // / 2) to damage; with danoOriginal 5 damage rises by 3.
                        datosActuales[nPosicion + 1]["costoMejora"] = datosActuales[nPosicion + 1]["costoMejora"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["costo"] * 3);
                        datosActuales[nPosicion + 1]["nivel"] = datosActuales[nPosicion + 1]["nivel"] + 1;
                        datosActuales[nPosicion + 1]["dano"] = datosActuales[nPosicion + 1]["dano"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["danoOriginal"] / 2f);

                        disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoMejora"];
                        disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivel"];
                        disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["dano"] + " p";

                        if (datosActuales[nPosicion + 1]["nivel"] == 10) {
                            disccionarioItems1["P"].GetComponent<Text>().text = "- ";
                        }
                    } else if (tipoSeleccionado == 3) {

                        costo = datosActuales[nPosicion + 1]["costoDano"];

                        // Weapon damage upgrades add costo to the next damage price and the whole
                        // danoOriginal to damage.
                        datosActuales[nPosicion + 1]["costoDano"] = datosActuales[nPosicion + 1]["costoDano"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["costo"]);
                        datosActuales[nPosicion + 1]["dano"] = datosActuales[nPosicion + 1]["dano"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["danoOriginal"]);
                        datosActuales[nPosicion + 1]["nivelDano"] = datosActuales[nPosicion + 1]["nivelDano"] + 1;

                        disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelDano"];
                        disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["dano"] + " p";
                        disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoDano"];

                        if (datosActuales[nPosicion + 1]["nivelDano"] == 10) {
                            disccionarioItems1["P"].GetComponent<Text>().text = "- ";
                        }
                    }

                    StartCoroutine(moneyAnim(costo));

                    File.WriteAllText(Application.persistentDataPath + "/data.json", datos.ToString());

                    if (PlayerPrefs.GetInt("PuntosNivel") + 50 >= 1000 * (PlayerPrefs.GetInt("Nivel") + 1)) {
                        PlayerPrefs.SetInt("PuntosNivel", 0);
                        PlayerPrefs.SetInt("Nivel", PlayerPrefs.GetInt("Nivel") + 1);
                    } else {
                        PlayerPrefs.SetInt("PuntosNivel", PlayerPrefs.GetInt("PuntosNivel") + 50);
                    }

                    alterarBarraNivel();

                    PlayerPrefs.Save();
                } else {
                    // Magazine upgrades are refused for weapons marked -1, when unaffordable, or
                    // at level 10 or more.
                    if (datosActuales[nPosicion+1]["cargador"] == -1) {
                        return;
                    }

                    if (datosActuales[nPosicion+1]["costoCargador"] > dinero) {
                        return;
                    }

                    if (datosActuales[nPosicion + 1]["nivelCargador"] >= 10) {
                        return;
                    }

                    fxmanager.playClip(1);

                    pantallaBloqueada = true;

                    GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02").GetComponent<Animator>().SetTrigger("Pressed");
                    GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02/PS").GetComponent<ParticleSystem>().Play();

                    // The coroutine argument is read now, so the old magazine price is charged
                    // before the line below raises it by costo; each level adds 2 to the magazine
                    // size.
                    StartCoroutine(moneyAnim(datosActuales[nPosicion + 1]["costoCargador"]));

                    datosActuales[nPosicion+1]["costoCargador"] = datosActuales[nPosicion + 1]["costoCargador"] + Mathf.CeilToInt(datosActuales[nPosicion + 1]["costo"]);
                    datosActuales[nPosicion + 1]["cargador"] = datosActuales[nPosicion + 1]["cargador"] + 2;

                    datosActuales[nPosicion + 1]["nivelCargador"] = datosActuales[nPosicion + 1]["nivelCargador"] + 1;

                    // Same name lookup as for B01, but over the B02 button, so its labels show the
                    // new level, size and price.
                    Dictionary<string, GameObject> disccionarioItems1 = new Dictionary<string, GameObject>();
                    RectTransform[] itemsButton1 = GameObject.Find("/Canvas/secondScene/PanelMedio/PanelButtons/Buttons0" + tipoSeleccionado + "/B02").GetComponentsInChildren<RectTransform>();

                    for (int i = 0; i < itemsButton1.Length; i++) {
                        disccionarioItems1.Add(itemsButton1[i].name, itemsButton1[i].gameObject);
                    }

                    disccionarioItems1["B02"].GetComponent<Animator>().SetTrigger("Pressed");
                    disccionarioItems1["PS"].GetComponent<ParticleSystem>().Play();

                    disccionarioItems1["N"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["nivelCargador"];
                    disccionarioItems1["U"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["cargador"] + "u";
                    disccionarioItems1["P"].GetComponent<Text>().text = datosActuales[nPosicion + 1]["costoCargador"];

                    if (datosActuales[nPosicion + 1]["nivelCargador"] == 10) {
                        disccionarioItems1["P"].GetComponent<Text>().text = "- ";
                    }

                    File.WriteAllText(Application.persistentDataPath + "/data.json", datos.ToString());

                    if (PlayerPrefs.GetInt("PuntosNivel") + 50 >= 1000 * (PlayerPrefs.GetInt("Nivel") + 1)) {
                        PlayerPrefs.SetInt("PuntosNivel", 0);
                        PlayerPrefs.SetInt("Nivel", PlayerPrefs.GetInt("Nivel") + 1);
                    } else {
                        PlayerPrefs.SetInt("PuntosNivel", PlayerPrefs.GetInt("PuntosNivel") + 50);
                    }

                    alterarBarraNivel();

                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Life purchase stored only in PlayerPrefs. It is refused while locked or when "costoVida" is
    /// above the balance, and the old price is charged before it rises.
    /// </summary>
    public void buyMoreLife() {

        if (pantallaBloqueada) {
            return;
        }

        if (PlayerPrefs.GetInt("costoVida") > dinero) {
            return;
        }

        fxmanager.playClip(1);

        pantallaBloqueada = true;

        GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01").GetComponent<Animator>().SetTrigger("Pressed");
        GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelLista/Lista01/PS").GetComponent<ParticleSystem>().Play();

        StartCoroutine(moneyAnim(PlayerPrefs.GetInt("costoVida")));

        // The price rises by "costoVidaOriginal" each time and every purchase adds 5 lives; with
        // an original of 200 and a current 400, the next price is 600.
        PlayerPrefs.SetInt("costoVida", PlayerPrefs.GetInt("costoVida") + PlayerPrefs.GetInt("costoVidaOriginal"));
        PlayerPrefs.SetInt("Vidas", PlayerPrefs.GetInt("Vidas") + 5);

        GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/P").GetComponent<Text>().text = PlayerPrefs.GetInt("costoVida").ToString();
        GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/U").GetComponent<Text>().text = PlayerPrefs.GetInt("Vidas").ToString() + " u";

        // Awards the same 50 level points as the item purchases, then raises the life level and
        // saves all keys.
        if (PlayerPrefs.GetInt("PuntosNivel") + 50 >= 1000 * (PlayerPrefs.GetInt("Nivel") + 1)) {
            PlayerPrefs.SetInt("PuntosNivel", 0);
            PlayerPrefs.SetInt("Nivel", PlayerPrefs.GetInt("Nivel") + 1);
        } else {
            PlayerPrefs.SetInt("PuntosNivel", PlayerPrefs.GetInt("PuntosNivel") + 50);
        }

        alterarBarraNivel();

        PlayerPrefs.SetInt("nivelVida", PlayerPrefs.GetInt("nivelVida") + 1);

        GameObject.Find("/Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/C/Texto").GetComponent<Text>().text = PlayerPrefs.GetInt("nivelVida").ToString();
        PlayerPrefs.Save();
    }
}
