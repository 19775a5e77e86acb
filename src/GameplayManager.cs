/*
 * Holds the player's life and session XP, the spawn-point occupancy table, the spawn alert and the
 * background theme for one match. Enemies call espacioDisponible, enemigoCreado and enemigoMuerto
 * with an index they picked from the SpawnPoint-tagged objects, so both sides size their data from
 * the same tag search.
 */
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    UIManager uimanager;
    GunManager gunmanager;
    MManager mmanager;
    FXManager fxmanager;

    public int vida;
    int vidaInicial;
    int xp;

    private Animator alert;
    private GameObject player;
    public bool finalizado;
    private bool[] spawnPointSpace;
    [Space(20)]
    public AudioSource[] themes;
    AudioSource actualTheme;
    public bool pantallaBloqueada = true;


    private GameObject suelo;

    // Start is called before the first frame update
    void Start()
    {
        uimanager = GameObject.Find("UIManager").GetComponent<UIManager>();
        gunmanager = GameObject.Find("GunManager").GetComponent<GunManager>();
        mmanager = GameObject.Find("MonsterManager").GetComponent<MManager>();
        fxmanager= GameObject.Find("FXManager").GetComponent<FXManager>();
        alert = GameObject.Find ("/Canvas/Alerta").GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player");
        suelo = GameObject.Find("Suelo");
        // Maximum life comes from the stored "Vidas" value, and play starts at full life.
        vidaInicial = PlayerPrefs.GetInt("Vidas");
        vida = vidaInicial;
        xp = 0;
        // One slot per SpawnPoint-tagged object, all marked free at start.
        spawnPointSpace = new bool[GameObject.FindGameObjectsWithTag("SpawnPoint").Length];
        for (int i = 0; i < spawnPointSpace.Length; i++)
        {
            spawnPointSpace[i] = true;
        }
    }

    public void finalizar()
    {
        uimanager.finalizar();
        GameObject.Find("ARCore Device/First Person Camera").GetComponent<Animator>().SetTrigger("Fade");
        GameObject.Find("Suelo/PS").GetComponent<ParticleSystem>().Play();
        finalizado = true;
        // Adds the session XP to the stored total and then zeroes it, so a second call adds
        // nothing more.
        PlayerPrefs.SetInt("Xp", PlayerPrefs.GetInt("Xp") + xp);
        xp = 0;
        fxmanager.stopThisClip(actualTheme);
    }

    public void iniciar ()
    {
        pantallaBloqueada = false;
        // Picks one theme at random and plays it at volume 0.15; finalizar later stops the same
        // clip.
        actualTheme = themes[Random.Range(0, themes.Length)];
        fxmanager.playThisClipAtThisVolume(actualTheme, 0.15f);
    }

    public void incrementarXP ()
    {
        xp++;
    }

    public void incrementarVida(int n)
    {
        // Healing is capped at the starting life: with vidaInicial 5, vida 4 and n 3, vida becomes
        // 5. Each heal also counts one XP.
        if (vida + n > vidaInicial)
        {
            vida = vidaInicial;
        }
        else
        {

            vida+= n;
        }
        incrementarXP();
        uimanager.incrementarVida(vida);
    }

    public int getVida()
    {
        // Returns the maximum life, not the current vida.
        return vidaInicial;
    }

    public bool espacioDisponible (int n)
    {
        return spawnPointSpace[n];
    }

    public void enemigoCreado(Transform monster, int n)
    {
        spawnPointSpace[n] = false;

        Vector3 targetDir = monster.position - player.transform.position;
        // The cross product of the player's forward and the direction to the monster is dotted
        // with the player's up. A monster to the right (forward +z, offset +x) gives +y and a dot
        // of 1, so AlertB plays; one to the left plays AlertA; one straight ahead or behind plays
        // neither.
        Vector3 perp = Vector3.Cross(player.transform.forward, targetDir);
        float dir = Vector3.Dot(perp, player.transform.up);
        if (dir > 0)
        {
            alert.SetTrigger("AlertB");
        }
        else if (dir < 0)
        {
            alert.SetTrigger("AlertA");
        }
        

    }

    public void enemigoMuerto(int n)
    {
        spawnPointSpace[n] = true;
    }


}
