/*
 * Controls one melee enemy through spawn, chase, attack and death. Start finds the scene managers,
 * adds MManager's difficulty increments to life and damage, and reserves a free spawn point
 * through GameplayManager. Each Update turns the enemy toward the player on the horizontal plane
 * and advances it while the player counts as in view. Trigger callbacks switch it between chasing
 * and the power punch. takeDamage trims the health bar, and on death the enemy frees its spawn
 * point, reports the kill and is destroyed after three seconds, while pauseEnemy, resumeEnemy and
 * finish stop Update through shared flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemigo03 : MonoBehaviour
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
    public GameObject barraVida;
    private GameObject player;
    public int moveSpeed;
    /// <summary>
    /// Slerp factor per second: at 60 frames per second 10 * 0.0167 ≈ 0.17, so each frame closes
    /// about a sixth of the remaining angle.
    /// </summary>
    private int rotationSpeed = 10;
    Vector3 targetDir;
    float angleToPlayer;
    bool isPlayerInView;
    Animator animator;
    bool atacking;
    /// <summary>
    /// While true, the enemy keeps facing the player even outside its 60-degree cone; it is set on
    /// first sighting and again 0.7 seconds after a hit it survives.
    /// </summary>
    bool takeAttention;

    MManager mmanager;
    GameplayManager gpmanager;
    UIManager uimanager;
    FXManager fxmanager;

    GameObject suelo;
    GameObject[] spawnPoints;


    /// <summary>
    /// Life after the difficulty increment; the health bar loses d / vidaInicial per hit.
    /// </summary>
    int vidaInicial;


    bool isFreezed;
    private int spawnPoint;

    private bool dead;
    /// <summary>
    /// Cleared by finish, which halts Update and the trigger attacks.
    /// </summary>
    private bool started = true;

    // Start is called before the first frame update
    void Start()
    {
        uimanager = GameObject.Find("UIManager").GetComponent<UIManager>();
        player = GameObject.FindGameObjectWithTag("Player");
        animator = GetComponent<Animator>();
        mmanager = GameObject.FindGameObjectWithTag("MManager").GetComponent<MManager>();
        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();
        vida += mmanager.getIncrementoVida();
        dano += mmanager.getIncrementoDano();
        // Recorded after the increment, so the bar's step per hit matches the boosted life.
        vidaInicial = vida;


        suelo = GameObject.FindGameObjectWithTag("Suelo");
        spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        // The integer overload of Random.Range excludes its upper bound, so n indexes spawnPoints
        // whenever at least one point exists.
        int n = Random.Range(0, spawnPoints.Length);

        // Draws again until GameplayManager reports the point free, so the enemy does not land on
        // a point held by another living enemy.
        while (!gpmanager.espacioDisponible(n))
        {
            n = Random.Range(0, spawnPoints.Length);
        }
        spawnPoint = n;
        transform.position = spawnPoints[n].transform.position;
        // Random yaw from 0 to 359 whole degrees, with no tilt.
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);



        // Reserves the point and lets GameplayManager flash the left or right spawn alert.
        gpmanager.enemigoCreado(transform, spawnPoint);

        PSBorn.Play();
        fxmanager.playThisClip(bornAudio);


    }


    public void finish()
    {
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
        // Hits after death are ignored, so the death sequence, spawn-point release and kill report
        // happen once.
        if (dead) return;

        vida -= d;

        if (vida <= 0)
        {
            dead = true;
            barraVida.GetComponent<SpriteRenderer>().size = new Vector2(0, 0.1f);
            // die runs synchronously until its first yield, so the death sound, the Die trigger,
            // the spawn-point release and the kill report precede finish.
            StartCoroutine(die());
            finish();
            StartCoroutine(mmanager.muerteMonstruo(transform, "Enemigo03"));

        }
        else
        {
            // Ranged weapons ("lejana") play hit1Audio; every other weapon type plays hit2Audio.
            if (tipoArma.Equals("lejana"))
            {
                fxmanager.playThisClip(hit1Audio);
            }
            else
            {
                fxmanager.playThisClip(hit2Audio);
            }
            animator.SetTrigger("Take Damage");
            // Shrinks the bar by d / vidaInicial units. With vidaInicial 40 and a hit of 8, it
            // loses 0.2, so a bar that starts at width 1 empties after five such hits.
            barraVida.GetComponent<SpriteRenderer>().size = new Vector2(barraVida.GetComponent<SpriteRenderer>().size.x - (1.0f / vidaInicial * d), 0.1f);
            // Sets takeAttention 0.7 seconds later, so the enemy turns toward whoever hit it.
            Invoke("regainAttention", 0.7f);
        }
    }

    public void giveDamage()
    {
        // dano already carries the difficulty increment added in Start.
        player.GetComponent<Player>().takeDamage(dano);
    }


    void walk(bool x)
    {
        animator.SetBool("Walk", x);
    }
    void dieTotally()
    {
        Destroy(gameObject);
    }

    IEnumerator die()
    {
        fxmanager.playThisClip(deathAudio);
        animator.SetTrigger("Die");
        gpmanager.enemigoMuerto(spawnPoint);
        uimanager.monstruoMuerto(1);
        yield return new WaitForSeconds(3);
        // Detaching the death particles lets them outlive the enemy, and enabling destroyMe leaves
        // their removal to that component.
        PSDeath.gameObject.transform.parent = null;
        PSDeath.gameObject.GetComponent<destroyMe>().enabled = true;
        // Destroy is deferred to the end of the frame, and the particles are already detached, so
        // the next Play still starts them.
        Destroy(gameObject);
        PSDeath.Play();
    }

    private void OnTriggerStay(Collider other)
    {
        // Reacts to any collider in the trigger, not only the player, and sets the Power Punch
        // Attack trigger again on every physics step while attacking.
        if (atacking && started)
        {
            animator.SetTrigger("Power Punch Attack");

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering range stops the walk animation, and Update stops advancing while atacking is
        // true.
        if (other.gameObject.tag == "Player" && !atacking)
        {
            atacking = true;
            walk(false);

        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && atacking)
        {
            atacking = false;
            // Walks again only if the player is still in view.
            walk(isPlayerInView);

        }
    }

    public void pauseEnemy()
    {
        isFreezed = true;
        animator.SetBool("Freezed", true);
    }
    public void resumeEnemy()
    {
        isFreezed = false;
        animator.SetBool("Freezed", false);

    }

    void Update()
    {
        // While frozen or finished, the enemy does not turn or move.
        if (!started || isFreezed) return;


        targetDir = player.transform.position - transform.position;
        // Vector3.Angle is unsigned, from 0 to 180 degrees, so the checks below test whether the
        // player lies within 60 degrees of the enemy's forward.
        angleToPlayer = Vector3.Angle(targetDir, transform.forward);

        // Animations

        if (angleToPlayer >= -60 && angleToPlayer <= 60 && !isPlayerInView)
        {
            walk(true);

            isPlayerInView = true;
            takeAttention = true;

            // LookRotation includes the height difference to the player; the next line keeps only
            // the yaw so the enemy does not pitch.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
        }
        else
        {
            if (angleToPlayer >= -60 && angleToPlayer <= 60)
            {

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
                transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
            }
            else
            {
                // Outside the cone the enemy keeps turning while attentive; otherwise it drops the
                // player from view and stops advancing.
                if (takeAttention)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.transform.position - transform.position), rotationSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);


                }
                else
                {
                    isPlayerInView = false;
                }


            }


        }

        if (!atacking && isPlayerInView)
        {
            // Advances moveSpeed units per second along the current facing, so the path curves
            // while the rotation catches up with the player.
            transform.position += transform.forward * moveSpeed * Time.deltaTime;

        }

    }
    }
