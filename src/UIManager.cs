using SimpleJSON;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the gameplay HUD: health bar, score, weapon counters, crosshair, tutorial panels, and the
/// start and end of the round. Start looks up every scene object by name or path, so renaming any
/// of them breaks it.
/// </summary>
public class UIManager : MonoBehaviour {

    private GunManager gunmanager;
    private GameplayManager gpmanager;
    private MManager mmanager;
    private FXManager fxmanager;

    //Barra de vida
    public Image barraVida;
    public Image barraMask;
    private float barraVidaWidth;                   //Ancho de la barra
    private float pieza;

    private Animator animador;                      //Animador del Canvas
    private JSONNode datos;

    // Variables que bloquean la pantalla
    public bool pantallaBloqueada;

    //Miras del teléfono
    public Animator[] Miras;
    public Animator miraActual;

    //Animator del hit
    private Animator hitAnimator;

    //Suelo para que siempre siga junto a la cámara
    private GameObject suelo;
    private GameObject player;
    private IEnumerator rutinaSuelo;

    // Puntaje y nivel de dificultad
    private Text puntaje;
    private int nivel;

    // Boton de instrucciones
    public GameObject instrBtn;

    // Para evitar apretar varias veces en el botón de Play
    bool iniciado;

    // Cosas para las instrucciones
    [Space(20)]
    public GameObject instPanel;
    public Button next;
    public GameObject[] panels;

    private int actualPanel;

    [Space(20)]
    public Text[] panel01Text;
    public Text[] panel02Text;
    public Text[] panel03Text;
    public Text[] panel04Text;

    // -----------------------------------------------------

    void Start ()
    {
        iniciado = false;

        mmanager = GameObject.Find("MonsterManager").GetComponent<MManager>();
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        pantallaBloqueada = true;
        nivel = PlayerPrefs.GetInt("Nivel");

        puntaje = GameObject.Find("/Canvas/PanelSuperior/Puntaje").GetComponent<Text>();

        suelo = GameObject.Find("Suelo");
        player = GameObject.Find("ARCore Device/First Person Camera");
        hitAnimator = GameObject.Find("ARCore Device/First Person Camera").GetComponent<Animator>();
        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
        gunmanager = GameObject.FindGameObjectWithTag("GunManager").GetComponent<GunManager>();
        animador = GameObject.Find("Canvas").GetComponent<Animator>();
        // "Arma1" is treated as 1-based here, because Miras is indexed with value minus one. A
        // stored 0 or a missing key gives index -1 and throws.
        miraActual = Miras[PlayerPrefs.GetInt("Arma1")-1];

        barraVidaWidth = barraVida.rectTransform.rect.width;
        // Width of the bar per point of health. For example, a 500-wide bar and 10 health give 50
        // per point. It is read once, so later changes to the bar or to vida are not reflected.
        pieza = barraVidaWidth / gpmanager.vida;

        // Reads data.json from persistent storage on every start. A missing file throws here,
        // before the tutorial and floor routine run.
        datos = JSON.Parse(File.ReadAllText(Application.persistentDataPath + "/data.json"));
        iniciarDatosArmas();

        // The enumerator is kept in a field so iniciar can stop this exact coroutine.
        rutinaSuelo = moverSuelo();
        StartCoroutine(rutinaSuelo);

        // Mostrar instrucciones solo si es la primera vez
        if(!PlayerPrefs.HasKey("FirstTime"))
        {
            // The key is set before the tutorial runs, so the tutorial appears only on the first
            // launch even if it is closed early.
            PlayerPrefs.SetInt("FirstTime", 1);
            startInst();
        }
    }

    private IEnumerator moverSuelo()
    {
        while(true)
        {
            // Runs once per frame and keeps the floor 2.7 units under the camera until the round
            // starts.
            yield return 0;

            suelo.transform.position = new Vector3(player.transform.position.x, player.transform.position.y - 2.7f, player.transform.position.z);
        }
    }

    private void iniciarDatosArmas()
    {
        // Counters are indexed straight by the saved PlayerPrefs ids. Throwables and weapons look
        // up "cantidad" and "cargador" in the JSON.
        GameObject.Find("/Canvas/PanelInferior/G01/I/TX/T01").GetComponent<Text>().text = datos["Lanzables"][PlayerPrefs.GetInt("Lanzable1")]["cantidad"];
        GameObject.Find("/Canvas/PanelInferior/G01/I/TX/T02").GetComponent<Text>().text = datos["Lanzables"][PlayerPrefs.GetInt("Lanzable2")]["cantidad"];

        GameObject.Find("/Canvas/PanelInferior/G02/I/TX/T01").GetComponent<Text>().text = datos["Armas"][PlayerPrefs.GetInt("Arma1")]["cargador"];
        GameObject.Find("/Canvas/PanelInferior/G02/I/TX/T02").GetComponent<Text>().text = datos["Armas"][PlayerPrefs.GetInt("Arma2")]["cargador"];

        GameObject.Find("/Canvas/PanelInferior/G03/I/TX/T01").GetComponent<Text>().text = "0";
        GameObject.Find("/Canvas/PanelInferior/G03/I/TX/T02").GetComponent<Text>().text = "0";

        // A magazine value of -1 is shown as "--" instead of a count.
        if (datos["Armas"][PlayerPrefs.GetInt("Arma1")]["cargador"].AsInt == -1)
            GameObject.Find("/Canvas/PanelInferior/G02/I/TX/T01").GetComponent<Text>().text = "--";

        if (datos["Armas"][PlayerPrefs.GetInt("Arma2")]["cargador"].AsInt == -1)
            GameObject.Find("/Canvas/PanelInferior/G02/I/TX/T02").GetComponent<Text>().text = "--";

        // A spell id of 0 means no spell in that slot, shown as "--".
        if (PlayerPrefs.GetInt("Hechizo1") == 0)
            GameObject.Find("/Canvas/PanelInferior/G03/I/TX/T01").GetComponent<Text>().text = "--";

        if (PlayerPrefs.GetInt("Hechizo2") == 0)
            GameObject.Find("/Canvas/PanelInferior/G03/I/TX/T02").GetComponent<Text>().text = "--";
    }

    public void disparar()
    {
        gunmanager.shoot();
        fxmanager.playClip(4);
        miraActual.SetTrigger("Shoot");
    }

    public void lanzar()
    {
        fxmanager.playClip(4);
        gunmanager.lanzar();
    }

    public void hechizo()
    {
        fxmanager.playClip(4);
        gunmanager.hechizar();
    }

    public void dispararHolded()
    {
        gunmanager.changeArma();

        fxmanager.playClip(5);
        miraActual.SetBool("Fade", false);
        // The crosshair is re-picked from GunManager's current weapon, which is also 1-based. The
        // old one fades out before the new one fades in.
        miraActual = Miras[gunmanager.getArmaActual() - 1];
        miraActual.SetBool("Fade", true);
    }

    public void lanzarHolded()
    {
        fxmanager.playClip(5);
        gunmanager.changeLanzable();
    }

    public void hechizoHolded()
    {
        fxmanager.playClip(5);
        gunmanager.changeHechizo();
    }

    public void decrementarVida(int n)
    {
        hitAnimator.SetTrigger("Hit");

        //Hacer que el sprite disminuya en X y la máscara incremente para revelar el sprite de nuevo
        if (barraMask.rectTransform.localPosition.x - (n*pieza) < -500f)
            barraMask.rectTransform.localPosition = new Vector3(-500f, barraMask.rectTransform.localPosition.y, barraMask.rectTransform.localPosition.z);
        else
            barraMask.rectTransform.localPosition = new Vector3(barraMask.rectTransform.localPosition.x - (n * pieza), barraMask.rectTransform.localPosition.y, barraMask.rectTransform.localPosition.z);
    }

    public void incrementarVida(int n)
    {
        animador.SetTrigger("Vida");
        // Scales the bar by n over the current health. For example, a width of 500, health of 10
        // and n of 4 give 200.
        barraVida.rectTransform.sizeDelta = new Vector2(barraVidaWidth/gpmanager.getVida()*n, barraVida.rectTransform.sizeDelta.y);
    }

    public void iniciar()
    {
        //Desbloquear la pantalla
        pantallaBloqueada = false;

        //Animación del suelo y matar corutina que lo mueve
        GameObject.Find("Suelo").GetComponent<Animator>().SetTrigger("Fade");
        // Stops the per-frame follow before the floor is placed once at 2.3 below the player, so
        // the two do not fight.
        StopCoroutine(rutinaSuelo);

        //Destruit el botón de play
        Destroy(GameObject.Find("/Canvas/Play"));

        //Iniciar el juego
        gpmanager.iniciar();

        //Mover el suelo
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject.FindGameObjectWithTag("Suelo").GetComponent<Transform>().position = new Vector3(player.transform.position.x, player.transform.position.y - 2.3f, player.transform.position.z);

        //Destruir el botón de play
        Destroy(GameObject.FindGameObjectWithTag("Play"));

        GameObject.FindGameObjectWithTag("MManager").GetComponent<MManager>().iniciar();

        miraActual.SetBool("Fade", true);
        fxmanager.playClipAtThisVolume(1, 0.65f);
    }

    public void playPressed()
    {
        // Guards against repeated taps during the 2.3 s delay before iniciar, which would start
        // the round more than once.
        if (iniciado) return;

        iniciado = true;
        instrBtn.SetActive(false);
    
        //Animación del botón de Play
        GameObject.Find("/Canvas/Play").GetComponent<Animator>().SetTrigger("Pressed");
        GameObject.Find("/Canvas/Play/PS").GetComponent<ParticleSystem>().Stop();
        fxmanager.playClip(3);
        // The 2.3 s delay lets the Play button animation finish. iniciar is called by name, so
        // renaming it breaks this call.
        Invoke("iniciar", 2.3f);
    }

    private IEnumerator finalizarDelTodo()
    {
        //Esperar antes de hacer el Fade para que se termine de hundir el suelo
        yield return new WaitForSeconds(7f);

        //Iniciar Fade
        GameObject.Find("/Canvas/Pantalla").GetComponent<Animator>().SetTrigger("Fade");

        //Esperar el fade
        yield return new WaitForSeconds(.5f);

        //Guardar datos
        PlayerPrefs.SetInt("Puntaje", int.Parse(puntaje.text));
        PlayerPrefs.SetInt("MonstruosMuertos", mmanager.monstruosMuertos);
        PlayerPrefs.Save();

        gunmanager.guardarDatos();

        //Cambiar de escena
        Destroy(GameObject.Find("ARCore Device"));
        SceneManager.LoadScene("FinalizarPartida");
    }

    public void finalizar()     //Se activa pantalla, manda a final de nivel una vez que se oscurezca
    {
        //Bloquear la pantalla
        pantallaBloqueada = true;

        //Animar le mira del celular para hacerla desaparecer
        miraActual.SetBool("Fade", false);

        //Iniciar rutina para terminar
        StartCoroutine(finalizarDelTodo());
    }

    public void monstruoMuerto(int n)        //Incrementar el puntaje
    {
        // Points are n × 3 × (level + 1). For example, n = 2 at level 1 gives 12.
        puntaje.text = (int.Parse(puntaje.text) + n*3*(nivel+1)).ToString();
    }

    // Para mostrar el botón "Siguiente" pasados unos segundos, para que le den tiempo a leer el panel actual
    private IEnumerator showNext()
    {
        yield return new WaitForSeconds(5f);
        // Next only becomes clickable 5 s after a panel appears, which gives time to read it.
        next.interactable = true;
    }

    // Para mostrar el siguiente panel de instrucciones o finalizar las instrucciones
    public void nextPanel()
    {
        next.interactable = false;

        // On the last panel the tutorial closes, and no new timer starts.
        if (actualPanel == panels.Length-1)   // Si es el último panel le decimos que se esconda el panel de instrucciones
            instPanel.SetActive(false);
        else
        {
            panels[actualPanel].SetActive(false);
            actualPanel += 1;
            panels[actualPanel].SetActive(true);
            
            StartCoroutine(showNext());
        }
    }

    // Empezar/Iniciar instruciones sobre el juego
    private void startInst()
    {
        instPanel.SetActive(true);
        next.interactable = false;
        actualPanel = 0;

        panels[0].SetActive(true);

        // Only the first panel stays visible, so reopening the tutorial from the button resets it
        // to the start.
        for (int i = 1; i < panels.Length; ++i)
        {
            panels[i].SetActive(false);
        }

        setTexts();

        StartCoroutine(showNext());
    }

    // Para poner los textos correspondientes a cada panel dependiendo del idioma
    private void setTexts()
    {
        // Any system language other than Spanish falls back to English. Each text array must be
        // long enough for the indices written here.
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            panel01Text[0].text = "Barra de vida";
            panel01Text[1].text = "Lanzar";
            panel01Text[2].text = "Disparar";
            panel01Text[3].text = "Hechizar";

            panel02Text[0].text = "Mantén presionado un botón para cambiar de item";

            panel03Text[0].text = "Cuando veas esto, significa que ha aparecido un monstruo y que se encuentra a ese lado";
            panel03Text[1].text = "Debajo de los botones encontrarás información sobre el item que estás usando y su munición";

            panel04Text[0].text = "Al eliminar un monstruo, te dejará un item que puede contener munición, hechizos o vidas";
        }
        else
        {
            panel01Text[0].text = "Life bar";
            panel01Text[1].text = "Throw";
            panel01Text[2].text = "Shoot";
            panel01Text[3].text = "Spells";

            panel02Text[0].text = "Hold a button to change the item";

            panel03Text[0].text = "When you see this, it means there's a new monster near you and you will find it in that side";
            panel03Text[1].text = "Below the buttons you'll find information about the actual item and it's ammo";

            panel04Text[0].text = "When eliminating a monster, it will leave an item and that can be ammo, spells or lives";
        }
    }

    public void instrButton()
    {
        startInst();
    }

}
