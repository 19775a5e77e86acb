/*
 * Damages the player for standing outside the area bounded by four wall objects under Suelo/Muros.
 * Entering the trigger fires the Suelo animator's Fade trigger and starts verificacion. Every 3
 * seconds, verificacion deals damage while the player is more than 1 unit past any wall. Once the
 * player has left the trigger and is back within bounds, it fires Fade again and stops itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Muros : MonoBehaviour
{
    Player player;
    Animator anim;
    GameplayManager gpmanager;
    Transform[] walls;
    Transform playerPosition;
    private bool isIn;
    IEnumerator corutina;
    private bool isRunning;
    private int nivel;

    // Start is called before the first frame update
    void Start()
    {
        isRunning = false;
        // Nivel is stored zero-based, so each tick deals 3 per level starting at 3; a saved Nivel
        // of 2 gives 9.
        nivel = PlayerPrefs.GetInt("Nivel") + 1;
        walls = new Transform[4];
        for (int i = 1; i < 5; i++)
        {
            // GetComponentsInChildren puts the parent's own Transform at index 0, so indices 1 to
            // 4 are the walls in hierarchy order. verifyPosition treats them as max z, min z, max
            // x and min x.
            walls[i - 1] = (GameObject.Find("Suelo/Muros").GetComponentsInChildren<Transform>())[i];
        }
        playerPosition = GameObject.Find("ARCore Device").GetComponent<Transform>();
        isIn = false;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        anim = GameObject.Find("Suelo").GetComponent<Animator>();
        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
        corutina = verificacion();
    }

    public void takeDamage()
    {
        player.takeDamage(3*nivel);
    }

    IEnumerator verificacion()
    {
        while (true) { 
        yield return new WaitForSeconds(3f);
            if (verifyPosition()) {
                takeDamage();
            }
            if (!isIn && !verifyPosition())
            {
                anim.SetTrigger("Fade");
                isRunning = false;
                StopCoroutine(corutina);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.tag.Equals("Player") && !gpmanager.pantallaBloqueada)
        {
            isIn = true;
            // isRunning stops a second trigger entry from starting a duplicate loop while one is
            // already active.
            if (!isRunning)
            {
                anim.SetTrigger("Fade");
                isRunning = true;
                corutina = verificacion();
                StartCoroutine(corutina);
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Player") && !gpmanager.pantallaBloqueada)
        {
            isIn = false;
        }
    }

    private bool verifyPosition()
    {
        // Each check allows 1 unit of slack. With walls[0] at z = 5, a player at z = 6.2 counts as
        // outside, but one at 5.8 does not.
        if (player.transform.position.z > walls[0].position.z+1)
        {
            return true;

        }else if(player.transform.position.z < walls[1].position.z-1)
        {
            return true;

        }else if (player.transform.position.x > walls[2].position.x+1)
        {
            return true;

        }else if (player.transform.position.x < walls[3].position.x-1)
        {
            return true;

        }
        return false;
    }

}
