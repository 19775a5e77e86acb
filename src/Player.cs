/*
 * Handles damage and item pickups for the player object. takeDamage lowers the life stored in
 * GameplayManager and the UI bar, unless canTakeDamage is off, which GunManager sets during the
 * shield spell. At zero life or below, die stops the spawner and gameplay, tells every enemy to
 * finish, and plays the death image after a second.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    private UIManager uimanager;
    private MManager mmanager;
    private GunManager gunmanager;
    private GameplayManager gpmanager;

    private FXManager fxmanager;
    public bool canTakeDamage = true;

    // Start is called before the first frame update
    void Start()
    {
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();
        uimanager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        mmanager = GameObject.FindGameObjectWithTag("MManager").GetComponent<MManager>();
        gunmanager = GameObject.FindGameObjectWithTag("GunManager").GetComponent<GunManager>();
        gpmanager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
    }

    private void dieAnimation()
    {
        GameObject.FindGameObjectWithTag("DieImage").GetComponent<Animator>().SetTrigger("Die");
    }

    private void die()
    {
        mmanager.finalizar();
        gpmanager.finalizar();

        // Invoke finds the method by its name string, so renaming dieAnimation silently breaks
        // this delayed call.
        Invoke("dieAnimation",1.0f);
        GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemigo in enemigos)
        {
            // Enemies are matched by clone name, as in GunManager; anything else tagged Enemy is
            // not told to finish.
            switch (enemigo.name)
            {
                case "Enemigo01(Clone)":
                    enemigo.GetComponent<Enemigo01>().finish();
                    break;
                case "Enemigo02(Clone)":
                    enemigo.GetComponent<Enemigo02>().finish();
                    break;
                case "Enemigo03(Clone)":
                    enemigo.GetComponent<Enemigo03>().finish();
                    break;
                case "Enemigo04(Clone)":
                    enemigo.GetComponent<Enemigo04>().finish();
                    break;
                default: break;
            }
        }
    }

    public void takeDamage(int dano)
    {
        if(!canTakeDamage)
        {
            return;
        }
        fxmanager.playClip(0);
        gpmanager.vida -= dano;
        uimanager.decrementarVida(dano);
        if (gpmanager.vida <= 0)
        {
            die();
        }
        
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.name.Equals("Chest(Clone)") || other.name.Equals("Heart(Clone)") || other.name.Equals("Spell(Clone)"))
        {            
            // Dropping the 7-character "(Clone)" suffix and lowering the case gives the keys that
            // takeItem expects; for example, "Heart(Clone)" becomes "heart".
            gunmanager.takeItem(other.name.Substring(0,(other.name.Length - 7)).ToLower());

            // The item is destroyed whether or not takeItem granted anything, such as during a
            // locked screen.
            Destroy(other.gameObject);
        }
    }

}
