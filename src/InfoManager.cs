/*
 * Runs the main menu scene. On first launch it seeds PlayerPrefs and writes a JSON save of
 * weapons, throwables and spells to persistent storage, then finds the menu panels, particle
 * systems and music manager. A screen change is a chain of half-second Invoke steps: cambiarEscena
 * plays a sound, continuarCambio starts a fade, cambiarPantalla swaps panels or loads a scene, and
 * retornar clears pantallaBloqueada. The button scripts set pantallaBloqueada on a press, so
 * further taps are ignored until that chain releases it.
 */
using UnityEngine;
using System;
using System.IO;
using SimpleJSON;
using UnityEngine.UI;
using System.Collections;

using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class InfoManager : MonoBehaviour
{
    /// <summary>
    /// Shown in the main panel with a "v" prefix.
    /// </summary>
    public string version;
    /// <summary>
    /// Starting lives, written to the "Vidas" key only when the save data is first created.
    /// </summary>
    public int vidas;
    /// <summary>
    /// While true, menu buttons and Escape-to-quit are ignored; buttons set it and retornar clears
    /// it.
    /// </summary>
    public bool pantallaBloqueada;
    /// <summary>
    /// Template JSON parsed as the base of the save file; crearArchivos fills its entries.
    /// </summary>
    public TextAsset c;

    GameObject pantalla;
    /// <summary>
    /// Target stored by cambiarEscena and read later by the invoked continuarCambio and
    /// cambiarPantalla; expected values are "MenuGameplay", "PantallaPrincipal", "Gameplay" and
    /// "Store".
    /// </summary>
    string nuevaPantalla;

    /// <summary>
    /// Gates Escape quitting; every cambiarEscena call clears it and only a return to
    /// "PantallaPrincipal" sets it again.
    /// </summary>
    public bool enPantallaPrincipal = true;

    GameObject PP; //Pantalla Principal
    GameObject MG; //Pantalla Menu de Inicio del Gameplay

    ParticleSystem PS1, PS2;

    FXManager fxmanager;


    /// <summary>
    /// Fills spell slot num: level starts at 0, duration at 3, and the first upgrade costs the
    /// purchase price, so "Escudo" at 200 starts with an upgrade cost of 200.
    /// </summary>
    private void crearHechizos(JSONNode nodo, int num, string nombre, int dano, int costo, bool comprado, int nivelJugador)
    {
        nodo["Hechizos"][num]["nombre"] = nombre;
        nodo["Hechizos"][num]["dano"] = dano;
        nodo["Hechizos"][num]["costo"] = costo;
        nodo["Hechizos"][num]["comprado"] = comprado;
        nodo["Hechizos"][num]["nivel"] = 0;
        nodo["Hechizos"][num]["duracion"] = 3;
        nodo["Hechizos"][num]["costoMejora"] = costo;
        nodo["Hechizos"][num]["nivelJugador"] = nivelJugador;
    }

    private void crearLanzable(JSONNode nodo, int num, string nombre, int costo, int dano, int nivelJugador)
    {
        nodo["Lanzables"][num]["nombre"] = nombre;
        nodo["Lanzables"][num]["costo"] = costo;
        nodo["Lanzables"][num]["dano"] = dano;
        nodo["Lanzables"][num]["nivel"] = 0;
        // The grenade, priced 25, starts with an upgrade cost of 75.
        nodo["Lanzables"][num]["costoMejora"] = costo * 3;
        nodo["Lanzables"][num]["danoOriginal"] = dano;
        nodo["Lanzables"][num]["cantidad"] = 0;

    }

    /// <summary>
    /// Fills weapon slot num. The damage and magazine upgrades both start at costoMejora, and the
    /// two Original fields keep the base stats. A cargador of -1 is displayed as "---" by
    /// InfoManager2.
    /// </summary>
    private void crearArma(JSONNode nodo, int num, string nombre, int dano, int cargador, int costo, int costoMejora, bool comprada, int nivelJugador)
    {
        nodo["Armas"][num]["nombre"] = nombre;
        nodo["Armas"][num]["dano"] = dano;
        nodo["Armas"][num]["cargador"] = cargador;
        nodo["Armas"][num]["costo"] = costo;
        nodo["Armas"][num]["comprado"] = comprada;
        nodo["Armas"][num]["nivelDano"] = 0;
        nodo["Armas"][num]["nivelCargador"] = 0;
        nodo["Armas"][num]["costoDano"] = costoMejora;
        nodo["Armas"][num]["costoCargador"] = costoMejora;
        nodo["Armas"][num]["nivelJugador"] = nivelJugador;
        nodo["Armas"][num]["danoOriginal"] = dano;
        nodo["Armas"][num]["cargadorOriginal"] = cargador;
    }
    /// <summary>
    /// Stores "español" for a Spanish system language and "english" for any other; Start runs it
    /// every time, so the value follows the current system language.
    /// </summary>
    private void idioma()
    {
        string idioma;
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            idioma = "español";
        }
        else
        {
            idioma = "english";
        }
        PlayerPrefs.SetString("Idioma", idioma);
    }

    /// <summary>
    /// Creates the save data; Start calls it only while the "Vidas" key is missing. The default
    /// loadout is weapons 1 and 2, throwables 1 and 2, and no spells, because InfoManager2 treats 0
    /// as an empty slot.
    /// </summary>
    private void crearArchivos()
    {
        PlayerPrefs.SetInt("Vidas", vidas);
        PlayerPrefs.SetInt("costoVida", 100);
        PlayerPrefs.SetInt("costoVidaOriginal", 50);
        PlayerPrefs.SetInt("nivelVida", 0);
        PlayerPrefs.SetInt("Xp", 0);
        PlayerPrefs.SetInt("Volumen", 1);
        PlayerPrefs.SetInt("Nivel", 0);
        PlayerPrefs.SetInt("PuntosNivel", 0);
        PlayerPrefs.SetInt("Arma1", 1);
        PlayerPrefs.SetInt("Arma2", 2);
        PlayerPrefs.SetInt("Lanzable1", 1);
        PlayerPrefs.SetInt("Lanzable2", 2);
        PlayerPrefs.SetInt("Hechizo1", 0);
        PlayerPrefs.SetInt("Hechizo2", 0);
        PlayerPrefs.SetString("Version", "1.0.0");


        // Entries are numbered from 1, so an item's index matches the item number kept in the
        // Arma/Lanzable/Hechizo keys and InfoManager2's icon index n - 1.
        var datos = JSON.Parse(c.text);
        crearArma(datos, 1, "Arma base", 1, -1, 100, 150, true, 0);
        crearArma(datos, 2, "Bate", 1, -1, 100, 150, true, 0);
        crearArma(datos, 3, "Fuerte I", 2, 10, 150, 500, false, 2);
        crearArma(datos, 4, "Fuerte II", 3, 10, 200, 700, false, 3);

        crearLanzable(datos, 1, "Granada", 25, 3, 200);
        crearLanzable(datos, 2, "Mina", 30, 5, 200);

        crearHechizos(datos, 1, "Escudo", 0, 200, false, 0);
        crearHechizos(datos, 2, "Congelador", 0, 300, false, 2);

        // InfoManager2.start reads this file back from the same path.
        File.WriteAllText(Application.persistentDataPath + "/data.json", datos.ToString());
    }

    void retornar()
    {
        pantallaBloqueada = false;
    }

    /// <summary>
    /// Last step of the chain. It schedules retornar first, so the lock lifts 0.5 s after an
    /// in-scene panel swap. Before loading Gameplay it saves the loadout through InfoManager2.save;
    /// before Store it stops the main song and saves it under "mainsong".
    /// </summary>
    void cambiarPantalla()
    {
        Invoke("retornar", 0.5f);
        if (nuevaPantalla.Equals("MenuGameplay"))
        {
            PP.SetActive(false);
            MG.SetActive(true);
            GameObject.Find("InfoManager2").GetComponent<InfoManager2>().start();
        }
        else if (nuevaPantalla.Equals("PantallaPrincipal"))
        {
            enPantallaPrincipal = true;
            PP.SetActive(true);
            MG.SetActive(false);
        }
        else if (nuevaPantalla.Equals("Gameplay"))
        {
            PS1.Pause();
            PS2.Pause();
            GameObject.Find("InfoManager2").GetComponent<InfoManager2>().save();
            SceneManager.LoadScene("Gameplay", LoadSceneMode.Single);
        }
        else if (nuevaPantalla.Equals("Store"))
        {
            PS1.Pause();
            PS2.Pause();
            fxmanager.stopClipAndSave(0, "mainsong");
            SceneManager.LoadScene("Store", LoadSceneMode.Single);
        }
    }
    /// <summary>
    /// Scene loads use the "Fade" trigger and in-scene panel swaps use "FadeAnim"; either way the
    /// swap follows 0.5 s later.
    /// </summary>
    void continuarCambio()
    {
        if (nuevaPantalla.Equals("Gameplay") || nuevaPantalla.Equals("Store"))
        {
            pantalla.GetComponent<Animator>().SetTrigger("Fade");
        }
        else
        {
            pantalla.GetComponent<Animator>().SetTrigger("FadeAnim");
        }
        Invoke("cambiarPantalla", 0.5f);
    }

    /// <summary>
    /// Entry point for the menu buttons. Timeline: t = 0 sound, t = 0.5 fade, t = 1.0 swap or scene
    /// load, t = 1.5 unlock. It clears enPantallaPrincipal at once, so Escape cannot quit during
    /// the transition.
    /// </summary>
    public void cambiarEscena(string p)
    {
        nuevaPantalla = p;
        Invoke("continuarCambio", 0.5f);
        if (p.Equals("Gameplay"))
        {
            fxmanager.stopClip(0, 1);
            fxmanager.playClip(1);
        }
        else if (p.Equals("Store"))
        {
            fxmanager.playClip(3);
        }
        else if (p.Equals("MenuGameplay"))
        {
            fxmanager.playClip(3);
        }
        else if (p.Equals("PantallaPrincipal"))
        {
            fxmanager.playClip(5);
        }
        enPantallaPrincipal = false;
    }



    IEnumerator checkPiracy()
    {
        if (!Application.genuineCheckAvailable)
        {
            Application.Quit();

        }
        yield return 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        // A missing "Vidas" key marks a first launch.
        if (!PlayerPrefs.HasKey("Vidas"))
        {
            crearArchivos();
        }

        idioma();
        // Writes the new defaults and the language to disk.
        PlayerPrefs.Save();
        pantallaBloqueada = false;

        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        // GameObject.Find skips inactive objects, so every path here must be active when Start
        // runs.
        GameObject.Find("/Canvas/PantallaPrincipal/Version").GetComponent<Text>().text = "v" + version;

        pantalla = GameObject.Find("/Canvas/Pantalla");

        PP = GameObject.Find("/Canvas/PantallaPrincipal");
        MG = GameObject.Find("/Canvas/MenuGameplay");
        // MG is found first and only then hidden; once inactive it could no longer be found.
        MG.SetActive(false);

        PS1 = GameObject.Find("/Canvas/PS1").GetComponent<ParticleSystem>();
        PS2 = GameObject.Find("/Canvas/PS2").GetComponent<ParticleSystem>();

        PS1.Play();
        PS2.Play();

        // A stored "MG" of 1 opens straight on the gameplay menu. Deleting the key makes this
        // apply to a single load.
        if (PlayerPrefs.HasKey("MG"))
        {
            if (PlayerPrefs.GetInt("MG") == 1)
            {
                PlayerPrefs.DeleteKey("MG");

                MG.SetActive(true);
                PP.SetActive(false);
                GameObject.Find("InfoManager2").GetComponent<InfoManager2>().start();
            }
        }

        // SplashManager sets "Init", so its presence means the first menu load after the splash:
        // the main song starts fresh. Otherwise it resumes from the position saved under
        // "mainsong".
        if (PlayerPrefs.HasKey("Init"))
        {
            PlayerPrefs.DeleteKey("Init");
            fxmanager.playClip(0, 2);
        }
        else
        {
            fxmanager.playClipFromPrefs(0, "mainsong", 2);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Quits only from the main panel with no transition running. Locking first stops repeat
        // presses before the quit takes effect.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pantallaBloqueada && enPantallaPrincipal)
            {
                pantallaBloqueada = true;
                PlayerPrefs.Save();
                Application.Quit();
            }
        }
    }




}
