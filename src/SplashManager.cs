/*
 * Plays two splash panels with fades, then loads the main menu, showing three tips in Spanish or
 * English. It sets the "Init" pref, which InfoManager reads and deletes so the main song starts
 * from the beginning after the splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour
{
    public GameObject splash01, splash02, screenGO;
    Animator screen;

    /// <summary>
    /// Durations in seconds used by startSplash. With splash01Time 3, splashTimes 0.5 and
    /// splash02Time 3, the sequence lasts 2 + 0.6 + 3 + 0.6 + 0.5 + 0.6 + 3 + 0.6 = 10.9 s.
    /// </summary>
    [Space(20)]
    public float splash01Time, splash02Time, splashTimes;

    [Space(20)]
    public Text T01;
    public Text T02, T03;

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt("Init", 1);

        // The cover screen starts active, so the first panel stays hidden through the initial 2 s
        // wait.
        screenGO.SetActive(true);
        screen = screenGO.GetComponent<Animator>();
        splash01.SetActive(true);
        splash02.SetActive(false);
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            T01.text = "Mejor con audífonos";
            T02.text = "Mejor en un lugar con buena iluminación";
            T03.text = "Mejor en un espacio abierto";
        }
        else
        {
            T01.text = "Better with headphones";
            T02.text = "Better with good light ambience";
            T03.text = "Better in an open space";
        }

        StartCoroutine(startSplash());
    }

    /// <summary>
    /// The total time is 2 + 0.6 + splash01Time + 0.6 + splashTimes + 0.6 + splash02Time
    /// + 0.6 seconds. Each 0.6 s wait covers a screen fade, and the swap between splashes happens
    /// while the screen is covered.
    /// </summary>
    IEnumerator startSplash()
    {
        yield return new WaitForSeconds(2);
        screen.SetTrigger("Fadeout");
        yield return new WaitForSeconds(.6f);
        yield return new WaitForSeconds(splash01Time);

        screen.SetTrigger("Fadein");
        yield return new WaitForSeconds(.6f);
        splash01.SetActive(false);
        splash02.SetActive(true);

        yield return new WaitForSeconds(splashTimes);
        screen.SetTrigger("Fadeout");
        yield return new WaitForSeconds(.6f);
        yield return new WaitForSeconds(splash02Time);
        screen.SetTrigger("Fadein");

        yield return new WaitForSeconds(.6f);
        SceneManager.LoadScene("MenuPrincipal", LoadSceneMode.Single);
    }
}
