/*
 * Holds the player's two weapons, two throwables and two spells as armaData slots, and turns UI
 * calls into shots, throws, spells and item pickups. Start reads each slot id from PlayerPrefs, or
 * from the L01 to H02 inspector fields when an infinite mode is on. It must run before any other
 * call, since every method reads the current slots it sets. shoot raycasts from the player and
 * passes the current weapon's damage to the enemy script picked by the clone's name. hechizar
 * starts a timed spell whose ending is handled by one stored coroutine, and guardarDatos writes
 * the throwable counts back to data.json.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GunManager : MonoBehaviour
{
    //Armas
    private armaData arma1, arma2;
    private armaData lanzable1, lanzable2;
    private armaData hechizo1, hechizo2;
    //Arma actual
    private armaData lanzableActual;
    /// <summary>
    /// Currently selected slot of each pair. The change methods flip these by reference, and every
    /// shoot, throw or spell call reads only these.
    /// </summary>
    private armaData armaActual;
    private armaData hechizoActual;


    //Otros
    private GameObject mira, player;
    private GameplayManager gpmanager;
    private UIManager uimanager;
    public GameObject[] items;
    private Animator animador;
    /// <summary>
    /// Handle to the pending spell-ending coroutine, kept so that a new spell can stop the old
    /// timer before starting its own.
    /// </summary>
    private IEnumerator finalizador;
    /// <summary>
    /// isHechizoRunning blocks a second spell outside infinite mode. hechizoRunned records which
    /// spell id started, so the ending undoes that effect even if the player switched spells in the
    /// meantime.
    /// </summary>
    private bool isHechizoRunning;
    private int hechizoRunned;
    private GameObject suelo;

    private Animator camara;

    private ParticleSystem emisorVida;

    private FXManager fxmanager;

    /// <summary>
    /// When set, the throwable or spell ids come from L01, L02, H01 and H02 instead of PlayerPrefs,
    /// and the ammo checks for that kind are skipped.
    /// </summary>
    [Space(20.0f)]
    public bool lanzablesInfinitos;
    public bool hechizosInfinitos;
    public int L01, L02, H01, H02;


    // Start is called before the first frame update
    void Start()
    {
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();
        emisorVida = GameObject.Find("/Canvas/PanelSuperior/BarraVida/PS").GetComponent<ParticleSystem>();
        uimanager = GameObject.Find("UIManager").GetComponent<UIManager>();
        camara = GameObject.Find("ARCore Device/First Person Camera").GetComponent<Animator>();
        suelo = GameObject.Find("Suelo");
        // Starts as a zero-length placeholder so that the first StopCoroutine in iniciarHechizo
        // has an enumerator to stop.
        finalizador = finalizarHechizo(0);

        //Setear id de las armas
        if (lanzablesInfinitos)
        {
            lanzable1 = new armaData(L01, "Lanzable",1);
            lanzable2 = new armaData(L02, "Lanzable",2);
        }
        else
        {
            lanzable1 = new armaData(PlayerPrefs.GetInt("Lanzable1"), "Lanzable", 1);
            lanzable2 = new armaData(PlayerPrefs.GetInt("Lanzable2"), "Lanzable", 2);
        }
        if (hechizosInfinitos)
        {
            hechizo1 = new armaData(H01, "Hechizo", 1);
            // Infinite spells get a fixed 10-second duration; otherwise duracion keeps whatever
            // armaData set.
            hechizo1.duracion = 10.0f;
            hechizo2 = new armaData(H02, "Hechizo",2);
            hechizo2.duracion = 10.0f;
        }
        else
        {
            hechizo1 = new armaData(PlayerPrefs.GetInt("Hechizo1"), "Hechizo", 1);
            hechizo2 = new armaData(PlayerPrefs.GetInt("Hechizo2"), "Hechizo", 2);
        }
        print(hechizo1.hechizo);
        print(hechizo2.hechizo);
        arma1 = new armaData(PlayerPrefs.GetInt("Arma1"), "Arma",1);
        arma2 = new armaData(PlayerPrefs.GetInt("Arma2"),"Arma",2);
        //Setear todas las armas
        armaActual = arma1;
        lanzableActual = lanzable1;
        hechizoActual = hechizo1;
        //Actualizar municiones
        armaActual.actualizarMunicion();
        hechizoActual.actualizarMunicion();
        lanzableActual.actualizarMunicion();

        player = GameObject.FindGameObjectWithTag("Player");

        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();

        animador = GameObject.Find("/Canvas/PanelHechizos").GetComponent<Animator>();

    }

    public int getArmaActual()
    {
        return armaActual.arma;
    }

    public int getLanzableActual()
    {
        return lanzableActual.arma;
    }

    public int getHechizoActual()
    {
        return hechizoActual.arma;
    }

    public int getMunicionArmaActual()
    {
        return armaActual.municion;
    }

    public int getMunicionLanzableActual()
    {
        return lanzableActual.municion;
    }

    public int getMunicionHechizoActual()
    {
        return hechizoActual.municion;
    }

    /// <summary>
    /// Toggles by reference between the two slots, then calls actualizarMunicion on the newly
    /// selected one, as Start does for the first selection.
    /// </summary>
    public void changeArma()
    {
        if (armaActual == arma1)
        {
            armaActual = arma2;
        }
        else
        {
            armaActual = arma1;
        }
        armaActual.actualizarMunicion();
    }

    public void changeLanzable()
    {
        if (lanzableActual == lanzable1)
        {
            lanzableActual = lanzable2;
        }
        else
        {
            lanzableActual = lanzable1;
        }
        lanzableActual.actualizarMunicion();
    }

    public void changeHechizo()
    {

        if (hechizoActual == hechizo1)
        {
            hechizoActual = hechizo2;
        }
        else
        {
            hechizoActual = hechizo1;
        }
        hechizoActual.actualizarMunicion();
    }

    private void shootSpecialGun()
    {
    }

    private void shootFarGun()
    {
        // The ray starts at the player's position along its forward axis. Physics.Raycast with no
        // maximum distance reports only the nearest collider, so anything in front blocks the
        // shot.
        Ray ray = new Ray(player.transform.position, player.transform.forward);
        Debug.DrawRay(player.transform.position, player.transform.forward, Color.black);

        RaycastHit hit;
        if (Physics.Raycast(ray,out hit) && hit.collider != null && hit.collider.tag.Equals("Enemy"))
        {
            // The enemy type is picked from the clone's name; for example, an Enemigo03 prefab
            // spawned by Instantiate is named "Enemigo03(Clone)". Any other name under the Enemy
            // tag takes no damage.
            switch (hit.collider.name){
                case "Enemigo01(Clone)":
                    hit.collider.GetComponent<Enemigo01>().takeDamage(armaActual.dano,"lejana");
                    break;
                case "Enemigo02(Clone)":
                    hit.collider.GetComponent<Enemigo02>().takeDamage(armaActual.dano,"lejana");
                    break;
                case "Enemigo03(Clone)":
                    hit.collider.GetComponent<Enemigo03>().takeDamage(armaActual.dano,"lejana");
                    break;
                case "Enemigo04(Clone)":
                    hit.collider.GetComponent<Enemigo04>().takeDamage(armaActual.dano,"lejana");
                    break;
                default: break;
            }
        }
    }

    private void shootCloseGun()
    {
        Ray ray = new Ray(player.transform.position, player.transform.forward);
        Debug.DrawRay(player.transform.position, player.transform.forward,Color.black);

        RaycastHit hit;
        // Same ray as the far shot, but the hit only counts within 3 units. A hit at 3.5 units
        // still spends ammo, because shoot decrements before calling this, but deals no damage.
        if (Physics.Raycast(ray, out hit) && hit.collider != null && hit.collider.tag.Equals("Enemy") && hit.distance < 3.0f)
        {
            switch (hit.collider.name)
            {
                case "Enemigo01(Clone)":
                    hit.collider.GetComponent<Enemigo01>().takeDamage(armaActual.dano,"cercana");
                    break;
                case "Enemigo02(Clone)":
                    hit.collider.GetComponent<Enemigo02>().takeDamage(armaActual.dano, "cercana");
                    break;
                case "Enemigo03(Clone)":
                    hit.collider.GetComponent<Enemigo03>().takeDamage(armaActual.dano, "cercana");
                    break;
                case "Enemigo04(Clone)":
                    hit.collider.GetComponent<Enemigo04>().takeDamage(armaActual.dano, "cercana");
                    break;
                default: break;
            }
           
        }
    }

    public void shoot()
    {
        // When out of ammo, plays the crosshair's noAmmo animation and returns. A weapon whose
        // getCartucho returns -1 skips this check and fires at zero ammo.
        if (armaActual.municion <= 0 && armaActual.getCartucho() != -1)
        {
            mira = uimanager.miraActual.gameObject;
            mira.GetComponent<Animator>().SetTrigger("noAmmo");
            return;
        }
        // Ids above 7 go to shootSpecialGun, which has an empty body, and return before any ammo
        // is spent.
        if (armaActual.arma > 7)
        {
            shootSpecialGun();
            return;
        }
        // Ammo is spent before the ray is cast, so misses cost ammo too. Id 2 is the only
        // close-range weapon; every other id up to 7 fires at any distance.
        armaActual.decrementarMunicion();
        if (armaActual.arma == 2)
        {
            shootCloseGun();
        }
        else
        {
            shootFarGun();
        }
    }

    public void lanzar()
    {
        // In infinite mode the zero-ammo check is skipped, but decrementarMunicion is still
        // called.
        if (lanzableActual.municion <= 0 && !lanzablesInfinitos)
        {
            return;
        }
        lanzableActual.decrementarMunicion();
        
        if(lanzableActual.lanzable == 1)
        {
            // Throwable 1 spawns at the player, takes its facing, then is detached to the scene
            // root so it no longer follows the player.
            GameObject item =  Instantiate(items[0], player.transform);
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.forward = player.transform.forward;
            item.transform.parent = null;
        }
        else if(lanzableActual.lanzable == 2)
        {
            // Throwable 2 keeps the prefab's local height, is centred under the player
            // horizontally, then is reparented to Suelo so it stays on the floor.
            GameObject item = Instantiate(items[1], player.transform);
            item.transform.localPosition = new Vector3(0,item.transform.localPosition.y,0);
            item.transform.parent = suelo.transform;
        }
    }


    /// <summary>
    /// Waits for the spell's duration, then undoes the effect recorded in hechizoRunned. Id 1
    /// restores damage on the player. Id 2 resumes every enemy found by tag at that moment,
    /// including ones spawned during the spell. Both clear the matching animator flags.
    /// </summary>
    IEnumerator finalizarHechizo(float time)
    {
        yield return new WaitForSeconds(time);
        
        fxmanager.playClip(6);

        if(hechizoRunned == 1)
        {
            player.GetComponent<Player>().canTakeDamage = true;
            animador.SetBool("Shield",false);
            camara.SetBool("Shield",false);
        }
        else if(hechizoRunned == 2)
        {
            GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject enemigo in enemigos)
            {
                switch (enemigo.name)
                {
                    case "Enemigo01(Clone)":
                        enemigo.GetComponent<Enemigo01>().resumeEnemy();
                        break;
                    case "Enemigo02(Clone)":
                        enemigo.GetComponent<Enemigo02>().resumeEnemy();
                        break;
                    case "Enemigo03(Clone)":
                        enemigo.GetComponent<Enemigo03>().resumeEnemy();
                        break;
                    case "Enemigo04(Clone)":
                        enemigo.GetComponent<Enemigo04>().resumeEnemy();
                        break;
                    default: break;
                }
            }
            animador.SetBool("Snow",false);
            camara.SetBool("Snow",false);
        }
        isHechizoRunning = false;
    }

    /// <summary>
    /// Applies the effect for the current spell id, records it, and restarts the end timer. Ids
    /// other than 1 or 2 apply nothing but still mark a spell as running.
    /// </summary>
    private void iniciarHechizo()
    {
        if (hechizoActual.hechizo == 1)
        {
            player.GetComponent<Player>().canTakeDamage = false;
        }
        else if (hechizoActual.hechizo == 2)
        {
            GameObject[] enemigos =  GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject enemigo in enemigos)
            {
                switch (enemigo.name)
                {
                    case "Enemigo01(Clone)":
                        enemigo.GetComponent<Enemigo01>().pauseEnemy();
                        break;
                    case "Enemigo02(Clone)":
                        enemigo.GetComponent<Enemigo02>().pauseEnemy();
                        break;
                    case "Enemigo03(Clone)":
                        enemigo.GetComponent<Enemigo03>().pauseEnemy();
                        break;
                    case "Enemigo04(Clone)":
                        enemigo.GetComponent<Enemigo04>().pauseEnemy();
                        break;
                    default: break;
                }
            }
        }
        isHechizoRunning = true;
        // Recorded here so that finalizarHechizo undoes this spell even if changeHechizo runs
        // before it ends.
        hechizoRunned = hechizoActual.hechizo;
        StopCoroutine(finalizador);
        finalizador = finalizarHechizo(hechizoActual.duracion);

        StartCoroutine(finalizador);
    }

    public void hechizar()
    {
        // In infinite mode a new spell can start while one runs; iniciarHechizo stops the previous
        // end coroutine, so the new spell gets its whole duration.
        if ((hechizoActual.municion <= 0 || isHechizoRunning) && !hechizosInfinitos)
        {
            return;
        }
        fxmanager.playClip(6);
        hechizoActual.decrementarMunicion();
        // Sets the flags on both the spell panel and camera animators; finalizarHechizo clears the
        // same flags when the spell ends.
        if (hechizoActual.hechizo == 1)
        {
            animador.SetBool("Shield", true);
            camara.SetBool("Shield", true);
        }
        else if (hechizoActual.hechizo == 2)
        {
            animador.SetBool("Snow", true);
            camara.SetBool("Snow", true);
        }
        iniciarHechizo();
    }

    public void takeItem(string name)
    {
        // While the UI screen is locked, a pickup grants nothing.
        if (uimanager.pantallaBloqueada)
        {
            return;
        }
        switch (name)
        {
            case "chest":
                // Random.Range with ints excludes the upper bound, so this gives 1, 2 or 3. One
                // chest in three adds one throwable, since Range(1, 2) is always 1; the other two
                // add 5 ammo to the current weapon.
                int random = Random.Range(1, 4);
                if (random == 1)
                {
                    lanzableActual.incrementarMunicion(Random.Range(1, 2));
                }
                else
                {
                    armaActual.incrementarMunicion(5);
                }
                fxmanager.playClipAtThisVolume(1,0.65f);
                uimanager.miraActual.SetTrigger("Reload");
                break;
            case "heart":
                fxmanager.playClip(2);
                // Heals 1 to 4 points, because the upper bound is excluded.
                gpmanager.incrementarVida(Random.Range(1, 5));
                emisorVida.Play();
                break;
            case "spell":
                // A spell item only counts when the current slot has a spell; otherwise it returns
                // with no sound. When it counts, it adds 1 or 2 charges.
                if (!hechizoActual.hasSpell)
                {
                    return;
                }
                hechizoActual.incrementarMunicion(Random.Range(1, 3));
                fxmanager.playClip(1);
                uimanager.miraActual.SetTrigger("Reload");
                break;
            default:break;
        }
    }

    public void guardarDatos()
    {
        // Reads the whole data.json from persistentDataPath; File.ReadAllText throws if the file
        // is absent. Each throwable's count is stored under Lanzables at the index of its own id,
        // so a slot with id 3 writes Lanzables[3].cantidad, and then the file is rewritten whole.
        JSONNode datos = JSON.Parse(File.ReadAllText(Application.persistentDataPath + "/data.json"));
        print(datos["Lanzables"][lanzable1.lanzable]["cantidad"]);
        datos["Lanzables"][lanzable1.lanzable]["cantidad"] = lanzable1.municion;
        datos["Lanzables"][lanzable2.lanzable]["cantidad"] = lanzable2.municion;
        print(datos["Lanzables"][lanzable1.lanzable]["cantidad"]);
        File.WriteAllText(Application.persistentDataPath + "/data.json",datos.ToString());
    }
}
