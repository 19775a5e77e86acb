/*
 * Loads one weapon, throwable or spell entry from data.json in the persistent data folder, tracks
 * its ammunition and shows the count in a Text in the lower UI panel. The category string chooses
 * both the JSON array and the UI group, and every change to the count goes through
 * actualizarMunicion.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class armaData
{
    public int arma;
    public int lanzable;
    public int hechizo;

    public int municion;
    public int dano;
    public bool hasSpell;
    public float duracion;

    bool isLanzable;
    bool isHechizo;
    int cargador;

    SimpleJSON.JSONNode nodo;

    Text textoMunicion;
    Image imagenArma;
    string tipo;
    int codigo;

    GameObject item;
    public armaData (int n, string l, int nArma)
    {
        
        tipo = l;
        codigo = n;
        // The file is read and parsed on every construction; the array key is the category plus
        // "s", for example "Lanzables".
        nodo = SimpleJSON.JSON.Parse(File.ReadAllText(Application.persistentDataPath + "/data.json"));

        cargador = nodo[l + "s"][n]["cargador"];
        municion = cargador;
        dano = nodo[l + "s"][n]["dano"];
        // "Arma" maps to group G02, "Lanzable" to G01 and anything else to G03; a Lanzable with
        // nArma 1 uses "/Canvas/PanelInferior/G01/I/TX/T01".
        string s = "/Canvas/PanelInferior/G0";
        if (l.Equals("Arma")) {
                s +="2";
        }
        else
        {
            if (l.Equals("Lanzable"))
            {
                s += "1";
            }
            else
            {
                s += "3";
            }
           
        }

        // encontrar texto de municion
        textoMunicion = GameObject.Find(s + "/I/TX/T0"+nArma).GetComponent<Text>();

        switch (l)
        {
            case "Arma":
                arma = n;
                break;
            case "Lanzable":
                // Throwables start with their "cantidad" value instead of a full magazine.
                municion = nodo[l + "s"][n]["cantidad"];
                isLanzable = true;
                lanzable = n;
                break;
            case "Hechizo":
                municion = 0;
                isHechizo = true;
                hechizo = n;
                // Spell index 0 stands for no spell, with zero duration.
                if (hechizo == 0)
                {
                    hasSpell = false;
                    duracion = 0;
                }
                else
                {
                    hasSpell = true;
                    duracion = nodo[l + "s"][n]["duracion"];
                }
                break;
        }
    }
    public void incrementarMunicion (int m)
    {
        // Example: with cargador 10, municion 8 and m 5, the count becomes 10.
        if (municion + m > cargador) // comprobacion de que los lanzables no se pasen
        {
            municion = cargador;
        }
        else
        {
            municion += m;
        }

        actualizarMunicion();
    }

    public void decrementarMunicion()
    {
        // The label is rewritten only when the count actually drops.
        if (municion > 0 && cargador != -1) // comrpbacion de que no sea <0 y -1 para infinito
        {
            municion--;
            actualizarMunicion();
        }
    }

    public int getCartucho ()
    {
        return cargador;
    }

    public void setItem(GameObject item)
    {
        this.item = item;
    }

    public void actualizarMunicion ()
    {
        if (cargador == -1)
        {
            textoMunicion.text = "--";
        }
        else
        {
            textoMunicion.text = municion.ToString();
        }
    }
    }
