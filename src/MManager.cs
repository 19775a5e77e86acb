/*
 * Spawns monsters on a timer, tracks how many are alive and killed, and raises the difficulty
 * counters that getIncrementoVida and getIncrementoDano return. Start builds the conteo enumerator
 * once; iniciar runs it unless Pruebas is set, and finalizar stops it. muerteMonstruo lowers the
 * live count, adds XP and drops a random item where the monster was.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MManager : MonoBehaviour
{
    public GameObject[] monsters = new GameObject[5];
    public GameObject[] items;

    private int incrementoVida;
    private int incrementoDano;
    private int cantidadMonstruos;
    public int monstruosMuertos;

    private IEnumerator coroutine;

    private int nivel;

    private int nivelGameplay;

    public float time;

    private bool finalizado;

    public int maxMonstruos;

    private GameplayManager gpmanager;

    public bool Pruebas;


    // Start is called before the first frame update
    void Start()
    {
        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
        coroutine = conteo();
        nivel = PlayerPrefs.GetInt("Nivel");
        nivelGameplay = 0;
        incrementoVida = 0;
        incrementoDano = 0;
        monstruosMuertos = 0;
    }

    public int getIncrementoVida()
    {
        return incrementoVida;
    }

    public int getIncrementoDano()
    {
        return incrementoDano;
    }

    public IEnumerator muerteMonstruo(Transform t,string n)
    {
        cantidadMonstruos--;
        monstruosMuertos++;
        gpmanager.incrementarXP();
        // The dead monster leaves a chest, heart or spell where it died.
        Instantiate(items[Random.Range(0, items.Length)]).transform.position = t.position;
        // Yields for a single frame after all the work is done, so the whole death handling
        // happens on the first step.
        yield return 0;
    }

    private void createEnemy(int n)
    {
        // At exactly maxMonstruos no monster is created and the count is left unchanged.
        if(cantidadMonstruos == maxMonstruos)
        {
            return;
        }
        Instantiate(monsters[n]);
        cantidadMonstruos++;
    }

    IEnumerator conteo()
    {
        while (!finalizado)
        {
            yield return new WaitForSeconds(time);
            if (cantidadMonstruos < maxMonstruos + 1)
            {
                createEnemy(0);
                nivelGameplay++;
                // The counters rise after a spawn whenever the live count becomes even, for
                // example when going from 3 to 4 alive.
                if (cantidadMonstruos % 2 == 0)
                {
                    incrementoDano++;
                    incrementoVida++;
                }
                // Every tenth spawn shortens the interval by level; level 0 never speeds up. Once
                // time is 1 or less it stops shrinking.
                if(nivelGameplay % 10 == 0 && time > 1)
                {
                    if(nivel == 1)
                    {
                        time -= 0.05f;
                    }
                    else if (nivel == 2)
                    {
                        time -= 0.3f;
                    }
                    else if(nivel >= 3)
                    {
                        time -= 0.2f;
                    }
                }
                // Past the fifth spawn, on levels above 0, one tick in three adds a second monster
                // a second later, since Range(0, 3) gives 0, 1 or 2. That wait also delays the
                // next tick by one second.
                if(Random.Range(0, 3) == 1 && nivelGameplay > 5 && nivel > 0)
                {
                    yield return new WaitForSeconds(1.0f);
                    createEnemy(0);
                }
            }
        }
    }

    public void finalizar()
    {
        StopCoroutine(coroutine);
    }

    public void iniciar()
    {
        if (Pruebas)
        {
            return;
        }
        StartCoroutine(coroutine);
    }
}
