/*
 * Mute toggle button: white means sound is on, gray means off, and each tap made while InfoManager
 * is unlocked calls FXManager.changeVolume. The starting state comes from the "Volumen" pref, and
 * a missing key counts as sound on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Sonido : EventTrigger
{
    private InfoManager imanager;
    private bool withSound;
    private Image imagen;
    private FXManager fxmanager;

    // Start is called before the first frame update
    void Start()
    {
        fxmanager = GameObject.Find("FXManager").GetComponent<FXManager>();
        imanager = GameObject.Find("InfoManager").GetComponent<InfoManager>();
        imagen = GetComponent<Image>();
        withSound = false;
        if(PlayerPrefs.GetInt("Volumen") == 1 || !PlayerPrefs.HasKey("Volumen"))
        {
            withSound = true;
            imagen.color = Color.white;
        }
        else
        {
            imagen.color = Color.gray;
        }

    }

    public override void OnPointerDown(PointerEventData data)
    {
        if (!imanager.pantallaBloqueada)
        {
            // Only the button's flag and color flip here; FXManager keeps the actual volume, so
            // the two stay in step only when every toggle goes through this handler.
            if (withSound)
            {
                withSound = false;
                imagen.color = Color.gray;
            }
            else
            {
                withSound = true;
                imagen.color = Color.white;
            }
            fxmanager.changeVolume();
        }
    }
}
