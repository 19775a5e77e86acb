using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of each scene: the objects the game's scripts find (names, paths, tags), with the
/// components they get and the inspector values they read. No art: a few numbers stand for the
/// layout (the floor lies 2.3 under the camera, monsters are spheres of radius 3 on the floor).
/// </summary>
public static class Scenes
{
    public static void Build(string name)
    {
        switch (name)
        {
            case "Splash": Splash(); break;
            case "MenuPrincipal": Menu(); break;
            case "Store": Store(); break;
            case "Gameplay": Gameplay(); break;
            case "FinalizarPartida": Final(); break;
            default: throw new ArgumentException("no scene " + name);
        }
    }

    /// <summary>Makes the objects on the path that are missing (UI objects under Canvas), then adds the components.</summary>
    static GameObject Make(string path, params Type[] components)
    {
        GameObject go = null;
        string sofar = "";
        foreach (string part in path.Split('/'))
        {
            sofar += "/" + part;
            GameObject next = GameObject.Find(sofar);
            if (next == null)
            {
                bool ui = go == null ? part == "Canvas" : go.transform is RectTransform;
                next = ui ? new GameObject(part, typeof(RectTransform)) : new GameObject(part);
                next.transform.SetParent(go?.transform, false);
            }
            go = next;
        }
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }

    static T Add<T>(string path) where T : Component => Make(path).AddComponent<T>();

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static FXManager Sounds(int count)
    {
        var fx = Add<FXManager>("FXManager");
        fx.audioSources = Enumerable.Range(0, count).Select(i => Add<AudioSource>("FXManager/Clip" + i)).ToArray();
        return fx;
    }

    static void Splash()
    {
        var m = Add<SplashManager>("SplashManager");
        m.screenGO = Make("Canvas/Pantalla", typeof(Animator));
        m.splash01 = Make("Canvas/Splash01");
        m.splash02 = Make("Canvas/Splash02");
        m.T01 = Add<Text>("Canvas/Splash01/T01");
        m.T02 = Add<Text>("Canvas/Splash02/T02");
        m.T03 = Add<Text>("Canvas/Splash02/T03");
        m.splash01Time = m.splash02Time = m.splashTimes = 1;
    }

    static void Menu()
    {
        var info = Add<InfoManager>("InfoManager");
        info.version = "1.0";
        info.vidas = 10;
        info.c = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        Sounds(6);
        var info2 = Add<InfoManager2>("InfoManager2");
        Make("Canvas/Pantalla", typeof(Animator));
        Make("Canvas/PS1", typeof(ParticleSystem));
        Make("Canvas/PS2", typeof(ParticleSystem));
        Make("Canvas/FondoFade", typeof(Animator));
        Add<Text>("Canvas/PantallaPrincipal/Version");
        Make("Canvas/PantallaPrincipal/Play", typeof(Play), typeof(Animator));
        Make("Canvas/PantallaPrincipal/Store", typeof(Play), typeof(Store), typeof(Animator));
        Make("Canvas/PantallaPrincipal/Sonido", typeof(Sonido), typeof(Image));

        const string mg = "Canvas/MenuGameplay/";
        Make(mg, typeof(BotonMG));
        Make(mg + "Titulo/TEs");
        Make(mg + "Titulo/TEn");
        Make(mg + "Play(MenuGameplay)", typeof(Play), typeof(Animator));
        Make(mg + "Back", typeof(Play), typeof(Animator));
        Make(mg + "Play2", typeof(Play2), typeof(Image));
        string[] tabs = { "B01", "B02", "B03" };
        Type[] tabScripts = { typeof(Boton1), typeof(Boton2), typeof(Boton3) };
        for (int i = 0; i < 3; i++)
        {
            Make(mg + "Botones/Botones/" + tabs[i], typeof(Animator));
            Make(mg + "Botones/Botones/" + tabs[i] + "/B", tabScripts[i]);
        }
        const string tabla = mg + "TablaMask/Tabla/";
        Make(tabla, typeof(Animator));
        for (int i = 1; i <= 3; i++)
        {
            Add<Text>(tabla + "Scores/Pos0" + i + "/Texto/Name");
            Add<Text>(tabla + "Scores/Pos0" + i + "/Texto/Score");
        }
        GameObject[] Items(string list, int count, bool secondText) => Enumerable.Range(1, count).Select(i =>
        {
            string path = tabla + list + "/Scroll/Viewport/Content/A" + i;
            Add<Text>(path + "/T01");
            if (secondText) Add<Text>(path + "/T02");
            return Make(path, typeof(Animator));
        }).ToArray();
        info2.iArmas = Items("Armas", 4, true);
        info2.iLanzables = Items("Lanzables", 2, true);
        info2.iHechizos = Items("Hechizos", 2, false);
    }

    static void Store()
    {
        Sounds(6);
        Add<InfoManager3>("InfoManager3");
        Make("Canvas/Pantalla", typeof(Animator));
        Add<Text>("Canvas/PanelSuperior/Experiencia/Circulo/Texto");
        Make("Canvas/PanelSuperior/Experiencia/Barra/BarraLuzMask/BarraLuz").GetComponent<RectTransform>().sizeDelta = new Vector2(500, 20);
        Make("Canvas/PanelSuperior/Titulo/TEs");
        Make("Canvas/PanelSuperior/Titulo/TEn");
        Add<Text>("Canvas/PanelInferior/Dinero/Texto");
        Make("Canvas/Back", typeof(Back), typeof(Animator));
        foreach (string b in new[] { "B01", "B02", "B03", "B04/Imagen" }) Make("Canvas/mainScene/PanelMedio/" + b, typeof(Animator));

        // Lists: spells (1) and weapons (3) pair each item with its locked overlay; throwables (2) have none.
        const string lista = "Canvas/secondScene/PanelMedio/PanelLista/";
        int[] counts = { 2, 2, 4 };
        for (int l = 1; l <= 3; l++)
            for (int i = 1; i <= counts[l - 1]; i++)
            {
                Make(lista + "Lista0" + l + "/A" + i, typeof(Animator));
                if (l != 2) Make(lista + "Lista0" + l + "/A" + i + "B", typeof(Animator));
            }
        Make(lista + "Candado");

        const string botones = "Canvas/secondScene/PanelMedio/PanelButtons/Buttons0";
        void Upgrade(string path)
        {
            Make(path, typeof(Animator));
            Add<Text>(path + "/IP/N");
            Add<Text>(path + "/U");
            Add<Text>(path + "/P");
            Add<ParticleSystem>(path + "/PS");
        }
        void Purchase(string path)
        {
            Make(path, typeof(Animator), typeof(Image));
            Add<Text>(path + "/Text");
            Add<ParticleSystem>(path + "/PS");
        }
        Upgrade(botones + "1/B01");
        Purchase(botones + "1/BP");
        Add<Text>(botones + "1/Lock");
        Upgrade(botones + "2/B01");
        Make(botones + "2/B02", typeof(Animator));
        Add<Text>(botones + "2/B02/B/Texto");
        Add<ParticleSystem>(botones + "2/B02/PS");
        Add<Text>(botones + "2/C/Texto");
        Upgrade(botones + "3/B01");
        Upgrade(botones + "3/B02");
        Purchase(botones + "3/BP");
        Add<Text>(botones + "3/Lock");

        const string vidas = "Canvas/thirdScene/PanelMedio/";
        Make(vidas + "PanelButtons/Button/B01", typeof(Animator));
        Add<Text>(vidas + "PanelButtons/Button/B01/P");
        Add<Text>(vidas + "PanelButtons/Button/B01/U");
        Add<Text>(vidas + "PanelButtons/Button/B01/C/Texto");
        Add<ParticleSystem>(vidas + "PanelLista/Lista01/PS");
    }

    static GameObject Monster<T>(string name, int vida, int dano) where T : MonoBehaviour
    {
        var go = Make(name, typeof(Animator));
        go.tag = "Enemy";
        go.AddComponent<Collider>().radius = 3;
        dynamic m = go.AddComponent<T>();
        m.vida = vida;
        m.dano = dano;
        m.moveSpeed = 1;
        m.barraVida = Make(name + "/Barra", typeof(SpriteRenderer));
        m.PSBorn = Add<ParticleSystem>(name + "/PSBorn");
        m.PSDeath = Add<ParticleSystem>(name + "/PSDeath");
        m.PSDeath.gameObject.AddComponent<destroyMe>().enabled = false;
        m.bornAudio = Add<AudioSource>(name + "/Born");
        m.deathAudio = Add<AudioSource>(name + "/Death");
        m.hit1Audio = Add<AudioSource>(name + "/Hit1");
        m.hit2Audio = Add<AudioSource>(name + "/Hit2");
        return Engine.Prefab(go);
    }

    static GameObject Pickup(string name, float y = 0, float radius = 1.5f)
    {
        var go = At(Make(name), 0, y, 0);
        go.AddComponent<Collider>().radius = radius;
        return Engine.Prefab(go);
    }

    static void Gameplay()
    {
        Sounds(7);
        var gp = Add<GameplayManager>("GameplayManager");
        gp.themes = new[] { Add<AudioSource>("GameplayManager/Tema1"), Add<AudioSource>("GameplayManager/Tema2") };
        var gun = Add<GunManager>("GunManager");
        gun.tag = "GunManager";
        var ui = Add<UIManager>("UIManager");
        ui.tag = "UIManager";
        var mm = Add<MManager>("MonsterManager");
        mm.tag = "MManager";
        mm.time = 5;
        mm.maxMonstruos = 4;

        Make("Canvas", typeof(Animator));
        Make("Canvas/Pantalla", typeof(Animator));
        Make("Canvas/Alerta", typeof(Animator));
        Make("Canvas/PanelHechizos", typeof(Animator));
        Add<Text>("Canvas/PanelSuperior/Puntaje").text = "0";
        ui.barraVida = Add<Image>("Canvas/PanelSuperior/BarraVida");
        ui.barraVida.rectTransform.sizeDelta = new Vector2(500, 40);
        Add<ParticleSystem>("Canvas/PanelSuperior/BarraVida/PS");
        ui.barraMask = Add<Image>("Canvas/PanelSuperior/BarraMask");
        Type[] buttons = { typeof(BotonIzquierda), typeof(BotonPrincipal), typeof(BotonDerecha) };
        for (int g = 1; g <= 3; g++)
        {
            Make("Canvas/PanelInferior/G0" + g, typeof(Animator), buttons[g - 1]);
            Add<Text>("Canvas/PanelInferior/G0" + g + "/I/TX/T01");
            Add<Text>("Canvas/PanelInferior/G0" + g + "/I/TX/T02");
        }
        ui.Miras = Enumerable.Range(1, 4).Select(i => Make("Canvas/Miras/Mira" + i, typeof(Mira)).AddComponent<Animator>()).ToArray();
        Make("Canvas/Play", typeof(Animator), typeof(PlayButton)).tag = "Play";
        Add<ParticleSystem>("Canvas/Play/PS");
        ui.instrBtn = Make("Canvas/Instrucciones");
        ui.instPanel = Make("Canvas/PanelInstrucciones");
        ui.instPanel.SetActive(false);
        ui.next = Add<Button>("Canvas/PanelInstrucciones/Siguiente");
        int[] texts = { 4, 1, 2, 1 };
        ui.panels = Enumerable.Range(1, 4).Select(p => Make("Canvas/PanelInstrucciones/Panel" + p)).ToArray();
        Text[] Texts(int p) => Enumerable.Range(1, texts[p - 1]).Select(t => Add<Text>("Canvas/PanelInstrucciones/Panel" + p + "/T" + t)).ToArray();
        ui.panel01Text = Texts(1);
        ui.panel02Text = Texts(2);
        ui.panel03Text = Texts(3);
        ui.panel04Text = Texts(4);
        Make("Canvas/DieImage", typeof(Animator)).tag = "DieImage";

        var camara = Make("ARCore Device/First Person Camera", typeof(Player), typeof(Animator));
        camara.tag = "Player";
        camara.AddComponent<Collider>().radius = 1;

        // The walls are +z, -z, +x, -x, 5 units from the middle. Their trigger lies on the floor 1 unit
        // beyond the +z wall, too low for the player's shots to hit it.
        var suelo = Make("Suelo", typeof(Animator));
        suelo.tag = "Suelo";
        Make("Suelo/PS", typeof(ParticleSystem));
        At(Make("Suelo/Muros", typeof(Muros)), 0, 0, 6).AddComponent<Collider>().radius = 2;
        At(Make("Suelo/Muros/Muro1"), 0, 0, -1);
        At(Make("Suelo/Muros/Muro2"), 0, 0, -11);
        At(Make("Suelo/Muros/Muro3"), 5, 0, -6);
        At(Make("Suelo/Muros/Muro4"), -5, 0, -6);
        float[,] points = { { 0, 8 }, { 8, 0 }, { 0, -8 }, { -8, 0 }, { 6, 6 }, { -6, -6 } };
        for (int i = 0; i < points.GetLength(0); i++)
            At(Make("Suelo/SpawnPoint" + (i + 1)), points[i, 0], 0, points[i, 1]).tag = "SpawnPoint";

        mm.monsters = new[]
        {
            Monster<Enemigo01>("Enemigo01", 3, 1), Monster<Enemigo02>("Enemigo02", 4, 1),
            Monster<Enemigo03>("Enemigo03", 5, 2), Monster<Enemigo04>("Enemigo04", 6, 2),
        };
        mm.items = new[] { Pickup("Chest"), Pickup("Heart"), Pickup("Spell") };
        gun.items = new[] { Pickup("Granada", 0, 0.3f), Pickup("Mina", -2.3f, 0.3f) };
    }

    static void Final()
    {
        Sounds(6);
        var f = Add<FinalizarPartidaManager>("FinalizarPartidaManager");
        f.screenGO = Make("Canvas/Pantalla", typeof(Animator));
        f.title = Add<Text>("Canvas/Titulo");
        f.title2 = Add<Text>("Canvas/Titulo2");
        GameObject Panel(int n) => Make("Canvas/Escena0" + n);
        Button Next(int n) => Add<Button>("Canvas/Escena0" + n + "/Siguiente");
        Text Details(int n) => Add<Text>("Canvas/Escena0" + n + "/Detalles");
        (f.firstScene, f.secondScene, f.thirdScene, f.fourthScene, f.fifthScene) = (Panel(1), Panel(2), Panel(3), Panel(4), Panel(5));
        (f.scene01Button, f.scene02Button, f.scene03Button, f.scene04Button, f.scene05Button) = (Next(1), Next(2), Next(3), Next(4), Next(5));
        (f.detailsScene01, f.detailsScene02, f.detailsScene03, f.detailsScene04, f.detailsScene05) = (Details(1), Details(2), Details(3), Details(4), Details(5));
        f.buyText = Add<Text>("Canvas/Escena05/Comprar/Texto");
        f.monsters = Enumerable.Range(1, 4).Select(i => Make("Canvas/Escena03/Monstruo" + i)).ToArray();
        foreach (var m in f.monsters) m.SetActive(false);
    }
}
