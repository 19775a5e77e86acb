/*
 * Drives one melee enemy from spawn to death. Start adds MManager's difficulty increments to
 * health and damage. It then picks a random spawn point that GameplayManager reports as free and
 * registers the enemy there. Each frame, Update turns the enemy toward a player within 60 degrees
 * of its facing and walks it forward. Trigger contact with the player switches it from walking to
 * attacking. takeDamage shrinks the health bar, and at zero health it runs die, which frees the
 * spawn point and notifies UIManager and MManager. finish and pauseEnemy halt Update's movement in
 * different ways.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemigo01 : MonoBehaviour
{
    public AudioSource bornAudio;
    public AudioSource deathAudio;
    public AudioSource hit1Audio;
    public AudioSource hit2Audio;

    [Space(20)]
    public ParticleSystem PSDeath;
    public ParticleSystem PSBorn;

    public int vida;
    public int dano;
    /// <summary>
    /// Health after MManager's increment; used as the full scale of the health bar.
    /// </summary>
    int vidaInicial;
    public GameObject barraVida;

    GameObject player;

    public int moveSpeed;
    private int rotationSpeed = 10;

    private Vector3 targetDir;
    private float angleToPlayer;

    private bool isPlayerInView;

    private Animator animator;

    private bool atacking;

    bool takeAttention;

    MManager mmanager;

    GameplayManager gpmanager;
    UIManager uimanager;
    FXManager fxmanager;

    GameObject suelo;
    GameObject[] spawnPoints;

    /// <summary>
    /// Cleared by finish; after that, Update and the melee trigger stop acting.
    /// </summary>
    bool started = true;
    bool isFreezed;

    int spawnPoint;

    bool dead;

    void Start()
    {

        uimanager = GameObject.Find("UIManager").GetComponent<UIManager>();

        player = GameObject.FindGameObjectWithTag("Player");

        animator = GetComponent<Animator>();
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();

        mmanager = GameObject.FindGameObjectWithTag("MManager").GetComponent<MManager>();

        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();

        // The increments are added once, before vidaInicial is taken, so the bar scales to the
        // boosted health.
        vida += mmanager.getIncrementoVida();
        dano += mmanager.getIncrementoDano();

        vidaInicial = vida;

        suelo = GameObject.FindGameObjectWithTag("Suelo");


        spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");

        int randomPoint = Random.Range(0, spawnPoints.Length);
        //Checkear si se puede obviando si no hay lugar
        while(!gpmanager.espacioDisponible(randomPoint)){
            randomPoint = Random.Range(0, spawnPoints.Length);
        }

        spawnPoint = randomPoint;

        transform.position = spawnPoints[randomPoint].transform.position;

        transform.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);

        // GameplayManager receives the same index that die later releases through enemigoMuerto.
        gpmanager.enemigoCreado(transform, spawnPoint);

        PSBorn.Play();
        fxmanager.playThisClip(bornAudio);

    }

    public void finish(){

        started = false;

        animator.SetBool("Finish", true);
        animator.SetBool("Walk", false);
        isPlayerInView = false;



    }

    void regainAttention()
    {

        takeAttention = true;

    }

    public void takeDamage(int d, string tipoArma)
    {

        // Guards against a second death sequence from hits that arrive while die is waiting.
        if (dead)
        {
            return;
        }

        vida -= d;

        if (vida <= 0)
        {

            dead = true;

            barraVida.GetComponent<SpriteRenderer>().size = new Vector2(0, 0.1f);

            StartCoroutine(die());

            finish();

            StartCoroutine(mmanager.muerteMonstruo(transform, "Enemigo01"));

        }
        else
        {

            if (tipoArma.Equals("lejana"))
            {
                fxmanager.playThisClip(hit1Audio);
            }
            else
            {
                fxmanager.playThisClip(hit2Audio);
            }

            animator.SetTrigger("Take Damage");

            // Each point of damage removes 1/vidaInicial of width. For example, with vidaInicial
            // 20, a hit of 5 removes 0.25, so a bar of width 1 reaches 0 exactly when health runs
            // out.
            barraVida.GetComponent<SpriteRenderer>().size = new Vector2(barraVida.GetComponent<SpriteRenderer>().size.x - ((1f / vidaInicial) * d), 0.1f);

            // 0.7 seconds after a hit, takeAttention is set again, so Update keeps turning toward
            // the player even outside the view cone.
            Invoke("regainAttention", 0.7f);

        }


    }

    public void giveDamage()
    {

        player.GetComponent<Player>().takeDamage(dano);

    }

    void walk(bool x)
    {
        animator.SetBool("Walk", x);
    }

    IEnumerator die()
    {

        fxmanager.playThisClip(deathAudio);

        animator.SetTrigger("Die");

        gpmanager.enemigoMuerto(spawnPoint);

        uimanager.monstruoMuerto(1);

        yield return new WaitForSeconds(3f);

        // Detaching the particle system lets it outlive the enemy; destroyMe is enabled so it can
        // handle its own cleanup.
        PSDeath.gameObject.transform.parent = null;
        PSDeath.gameObject.GetComponent<destroyMe>().enabled = true;

        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so this call still runs.
        PSDeath.Play();

        

    }

    void OnTriggerStay(Collider other)
    {

        // This fires for any collider that stays inside the trigger, but only after OnTriggerEnter
        // has seen the player.
        if (atacking && started)
        {

            animator.SetTrigger("Melee Attack 01");

        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && !atacking)
        {
            atacking = true;
            walk(false);


        }
    }

    void OnTriggerExit(Collider other)
    {

        if (other.gameObject.tag == "Player" && atacking)
        {

            atacking = false;
            // When the player leaves, walking resumes only if the player is still in view.
            walk(isPlayerInView);
        }
    }

    public void pauseEnemy(){

        isFreezed = true;
        animator.SetBool("Freezed", true);

    }

    public void resumeEnemy(){

        isFreezed = false;
        animator.SetBool("Freezed", false);

    }

    void Update()
    {

        if (!started){

            return;

        }

        if(isFreezed){
            return;
        }

        targetDir = player.transform.position - transform.position;
        // Vector3.Angle returns 0 to 180 degrees, so this test reduces to the player being within
        // 60 degrees of forward; at 45 degrees, for example, the player counts as in view.
        angleToPlayer = Vector3.Angle(targetDir, transform.forward);

        if (angleToPlayer >= -60 && angleToPlayer <= 60)
        {    

            if (!isPlayerInView)
            {

                walk(true);

                isPlayerInView = true;
                takeAttention = true;

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
                // The Slerp step turns by rotationSpeed times deltaTime toward the player.
                // Rebuilding the rotation from yaw alone then keeps the enemy upright when the
                // player is higher or lower.
                transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);

            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
                transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
            }


        }
        else
        {

            if (takeAttention)
            {

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
                transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);

            }
            else
            {
                // Without takeAttention, an out-of-cone player is lost and forward movement stops
                // below.
                isPlayerInView = false;
            }
        }

        if (!atacking && isPlayerInView)
        {

            transform.position += transform.forward * moveSpeed * Time.deltaTime;


        }

    }

   
}
