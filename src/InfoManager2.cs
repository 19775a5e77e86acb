/*
 * Runs the pre-game loadout menu. It reads data.json, localizes the title and score labels,
 * restores the saved loadout from PlayerPrefs and fills in the item stats. Each category has two
 * slots that hold 1-based item numbers, with 0 meaning empty. The selectItem methods toggle items
 * into and out of those slots, itemsSeleccionados checks that weapon and throwable slots are
 * filled, and save writes the slots back. select keeps at most one of three tabs open and drives
 * the table animator; InfoManager calls start when the panel opens and save before loading
 * Gameplay.
 */
using UnityEngine;
using SimpleJSON;
using System.IO;
using UnityEngine.UI;

public class InfoManager2 : MonoBehaviour
{
    JSONNode datos;
    public bool pantallaBloqueada;
    /// <summary>
    /// Slot values are item numbers starting at 1, with 0 for an empty slot; the icon arrays are
    /// indexed with n - 1.
    /// </summary>
    int arma1, arma2, lanzable1, lanzable2, hechizo1, hechizo2;
    /// <summary>
    /// Currently open tab, 1 to 3, or 0 when none is open.
    /// </summary>
    int botonSeleccionado;
    GameObject boton1, boton2, boton3;
    Animator tabla;
    public GameObject[] iArmas, iLanzables, iHechizos;
    FXManager fxmanager;
    /// <summary>
    /// Makes start do the full setup once; later calls only reset the tabs.
    /// </summary>
    bool started;

    /// <summary>
    /// Called by InfoManager, not by Unity. On a repeat call it fades and deselects the three tab
    /// buttons and resets botonSeleccionado to 0. The loadout already in memory is kept rather than
    /// reloaded.
    /// </summary>
    public void start()
    {
        if (started)
        {
            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B01").GetComponent<Animator>().SetBool("Faded", true);
            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B01").GetComponent<Animator>().SetBool("Selected", false);

            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B02").GetComponent<Animator>().SetBool("Faded", true);
            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B02").GetComponent<Animator>().SetBool("Selected", false);

            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B03").GetComponent<Animator>().SetBool("Faded", true);
            GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B03").GetComponent<Animator>().SetBool("Selected", false);

            botonSeleccionado = 0;

            return;
        }

        started = true;
        pantallaBloqueada = false;
        botonSeleccionado = 0;

        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        tabla = GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla").GetComponent<Animator>();

        // Reads the file InfoManager.crearArchivos writes, so that save must already exist.
        datos = JSON.Parse(File.ReadAllText(Application.persistentDataPath + "/data.json"));

        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            GameObject.Find("/Canvas/MenuGameplay/Titulo/TEn").SetActive(false);
        }
        else
        {
            GameObject.Find("/Canvas/MenuGameplay/Titulo/TEs").SetActive(false);
        }

        // The score thresholds are the same in both languages; only the labels change.
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos01/Texto/Name").GetComponent<Text>().text = "Excelente";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos01/Texto/Score").GetComponent<Text>().text = "1500";

            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos02/Texto/Name").GetComponent<Text>().text = "Bueno";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos02/Texto/Score").GetComponent<Text>().text = "1000";

            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos03/Texto/Name").GetComponent<Text>().text = "Malo";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos03/Texto/Score").GetComponent<Text>().text = "500";
        }
        else
        {
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos01/Texto/Name").GetComponent<Text>().text = "Excelent";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos01/Texto/Score").GetComponent<Text>().text = "1500";

            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos02/Texto/Name").GetComponent<Text>().text = "Good";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos02/Texto/Score").GetComponent<Text>().text = "1000";

            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos03/Texto/Name").GetComponent<Text>().text = "Bad";
            GameObject.Find("/Canvas/MenuGameplay/TablaMask/Tabla/Scores/Pos03/Texto/Score").GetComponent<Text>().text = "500";
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, which reads here as an empty slot.
        arma1 = PlayerPrefs.GetInt("Arma1");
        arma2 = PlayerPrefs.GetInt("Arma2");
        lanzable1 = PlayerPrefs.GetInt("Lanzable1");
        lanzable2 = PlayerPrefs.GetInt("Lanzable2");
        hechizo1 = PlayerPrefs.GetInt("Hechizo1");
        hechizo2 = PlayerPrefs.GetInt("Hechizo2");


        boton1 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B01/B");
        boton2 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B02/B");
        boton3 = GameObject.Find("/Canvas/MenuGameplay/Botones/Botones/B03/B");


        // Weapon and throwable slots are indexed directly. Spell slots are checked for 0 first,
        // because the default loadout has no spells.
        iArmas[arma1 - 1].GetComponent<Animator>().SetTrigger("Select");
        iArmas[arma1 - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        iArmas[arma2 - 1].GetComponent<Animator>().SetTrigger("Select");
        iArmas[arma2 - 1].GetComponent<Animator>().SetTrigger("SecondItem");

        iLanzables[lanzable1 - 1].GetComponent<Animator>().SetTrigger("Select");
        iLanzables[lanzable1 - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        iLanzables[lanzable2 - 1].GetComponent<Animator>().SetTrigger("Select");
        iLanzables[lanzable2 - 1].GetComponent<Animator>().SetTrigger("SecondItem");

        if (hechizo1 != 0)
        {
            iHechizos[hechizo1 - 1].GetComponent<Animator>().SetTrigger("Select");
            iHechizos[hechizo1 - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        if (hechizo2 != 0)
        {
            iHechizos[hechizo2 - 1].GetComponent<Animator>().SetTrigger("Select");
            iHechizos[hechizo2 - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        editarInformacion();
    }

    /// <summary>
    /// For each icon index i it reads JSON entry i + 1 and writes into the texts of child "A" + (i
    /// + 1). Weapons show damage and magazine, throwables show damage and count, and spells show
    /// duration. The item count comes from each icon array's length, so the arrays, the JSON
    /// entries and the UI children must line up.
    /// </summary>
    void editarInformacion()
    {
        string canvas1 = "/Canvas/MenuGameplay/TablaMask/Tabla/Armas/Scroll/Viewport/Content/", canvas2 = "/Canvas/MenuGameplay/TablaMask/Tabla/Lanzables/Scroll/Viewport/Content/", canvas3 = "/Canvas/MenuGameplay/TablaMask/Tabla/Hechizos/Scroll/Viewport/Content/";

        for (int i = 0; i < iArmas.Length; i++)
        {
            GameObject.Find(canvas1 + "A" + (i + 1) + "/T01").GetComponent<Text>().text = datos["Armas"][i + 1]["dano"];
            GameObject.Find(canvas1 + "A" + (i + 1) + "/T02").GetComponent<Text>().text = datos["Armas"][i + 1]["cargador"];
            // An unlimited magazine, stored as -1, is shown as "---" instead of the number.
            if (datos["Armas"][i + 1]["cargador"] == -1)
            {
                GameObject.Find(canvas1 + "A" + (i + 1) + "/T02").GetComponent<Text>().text = "---";
            }
        }

        for (int i = 0; i < iLanzables.Length; i++)
        {
            GameObject.Find(canvas2 + "A" + (i + 1) + "/T01").GetComponent<Text>().text = datos["Lanzables"][i + 1]["dano"];
            GameObject.Find(canvas2 + "A" + (i + 1) + "/T02").GetComponent<Text>().text = datos["Lanzables"][i + 1]["cantidad"];
        }

        for (int i = 0; i < iHechizos.Length; i++)
        {
            GameObject.Find(canvas3 + "A" + (i + 1) + "/T01").GetComponent<Text>().text = datos["Hechizos"][i + 1]["duracion"];
        }
    }

    /// <summary>
    /// Fires "showTable1" to "showTable3" for an open tab and nothing when botonSeleccionado is 0.
    /// </summary>
    void cambiarTabla()
    {
        if (botonSeleccionado == 1)
        {
            tabla.SetTrigger("showTable" + botonSeleccionado);
        }
        else if (botonSeleccionado == 2)
        {
            tabla.SetTrigger("showTable" + botonSeleccionado);
        }
        else if (botonSeleccionado == 3)
        {
            tabla.SetTrigger("showTable" + botonSeleccionado);
        }
    }

    /// <summary>
    /// Toggles tab b; any b other than 1 or 2 is treated as 3. It fires "showTable" for the old
    /// tab, closes that tab's button, updates the state, then fires "showTable" for the new tab.
    /// For example, with tab 2 open and b = 1 it fires showTable2, calls select on boton2 and then
    /// boton1, stores 1, and fires showTable1. Tapping the open tab stores 0 and fires showTable0.
    /// </summary>
    public void select(int b)
    {
        if (pantallaBloqueada) return;

        fxmanager.playClip(1);
        tabla.SetTrigger("showTable" + botonSeleccionado);
        if (b == 1)
        {
            if (botonSeleccionado != 1)
            {
                if (botonSeleccionado == 2)
                {
                    boton2.GetComponent<Boton2>().select(2);
                }
                else if (botonSeleccionado == 3)
                {
                    boton3.GetComponent<Boton3>().select(3);
                }
                botonSeleccionado = 1;
                boton1.GetComponent<Boton1>().select(0);

            }
            else if (botonSeleccionado == 1)
            {
                botonSeleccionado = 0;
                boton1.GetComponent<Boton1>().select(0);
            }
        }
        else if (b == 2)
        {
            if (botonSeleccionado != 2)
            {
                if (botonSeleccionado == 1)
                {
                    boton1.GetComponent<Boton1>().select(1);
                }
                else if (botonSeleccionado == 3)
                {
                    boton3.GetComponent<Boton3>().select(3);
                }
                botonSeleccionado = 2;
                boton2.GetComponent<Boton2>().select(0);
            }
            else if (botonSeleccionado == 2)
            {
                botonSeleccionado = 0;
                boton2.GetComponent<Boton2>().select(0);
            }
        }
        else
        {
            if (botonSeleccionado != 3)
            {
                if (botonSeleccionado == 2)
                {
                    boton2.GetComponent<Boton2>().select(2);
                }
                else if (botonSeleccionado == 1)
                {
                    boton1.GetComponent<Boton1>().select(1);
                }
                botonSeleccionado = 3;
                boton3.GetComponent<Boton3>().select(0);

            }
            else if (botonSeleccionado == 3)
            {
                botonSeleccionado = 0;
                boton3.GetComponent<Boton3>().select(0);
            }
        }
        tabla.SetTrigger("showTable" + botonSeleccionado);
    }

    /// <summary>
    /// Tapping an item already in a slot empties that slot; otherwise the item goes into the first
    /// free slot, slot 1 before slot 2. With both slots full, a new item is ignored with no sound.
    /// Example: slots (1,2), tap 3 gives no change; tap 1 gives (0,2); tap 3 then gives (3,2). The
    /// slot trigger fires on both adding and removing, followed by "Select".
    /// </summary>
    public void selectItemArma(int n)
    {
        if (pantallaBloqueada) return;

        if (arma1 == n)
        {
            arma1 = 0;
            iArmas[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (arma2 == n)
        {
            arma2 = 0;
            iArmas[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else if (arma1 == 0)
        {
            arma1 = n;
            iArmas[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (arma2 == 0)
        {
            arma2 = n;
            iArmas[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else
        {
            return;
        }
        iArmas[n - 1].GetComponent<Animator>().SetTrigger("Select");
        fxmanager.playClip(4);
    }


    /// <summary>
    /// Same slot rules as selectItemArma, applied to throwables.
    /// </summary>
    public void selectItemLanzable(int n)
    {
        if (pantallaBloqueada) return;

        if (lanzable1 == n)
        {
            lanzable1 = 0;
            iLanzables[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (lanzable2 == n)
        {
            lanzable2 = 0;
            iLanzables[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else if (lanzable1 == 0)
        {
            lanzable1 = n;
            iLanzables[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (lanzable2 == 0)
        {
            lanzable2 = n;
            iLanzables[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else
        {
            return;
        }
        iLanzables[n - 1].GetComponent<Animator>().SetTrigger("Select");
        fxmanager.playClip(4);
    }

    /// <summary>
    /// Same slot rules for spells, though empty spell slots do not block play.
    /// </summary>
    public void selectItemHechizo(int n)
    {
        if (pantallaBloqueada) return;

        if (hechizo1 == n)
        {
            hechizo1 = 0;
            iHechizos[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (hechizo2 == n)
        {
            hechizo2 = 0;
            iHechizos[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else if (hechizo1 == 0)
        {
            hechizo1 = n;
            iHechizos[n - 1].GetComponent<Animator>().SetTrigger("FirstItem");
        }
        else if (hechizo2 == 0)
        {
            hechizo2 = n;
            iHechizos[n - 1].GetComponent<Animator>().SetTrigger("SecondItem");
        }
        else
        {
            return;
        }
        iHechizos[n - 1].GetComponent<Animator>().SetTrigger("Select");
        fxmanager.playClip(4);
    }

    /// <summary>
    /// Play needs both weapon slots and both throwable slots filled; spell slots may stay 0.
    /// </summary>
    public bool itemsSeleccionados()
    {
        if (arma1 == 0 || arma2 == 0 || lanzable1 == 0 || lanzable2 == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Writes all six slots and flushes them to disk; start reads these keys on the next scene
    /// load.
    /// </summary>
    public void save()
    {
        PlayerPrefs.SetInt("Arma1", arma1);
        PlayerPrefs.SetInt("Arma2", arma2);
        PlayerPrefs.SetInt("Lanzable1", lanzable1);
        PlayerPrefs.SetInt("Lanzable2", lanzable2);
        PlayerPrefs.SetInt("Hechizo1", hechizo1);
        PlayerPrefs.SetInt("Hechizo2", hechizo2);
        PlayerPrefs.Save();
    }
}
