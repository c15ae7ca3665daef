// The host's part: builds the scene in code (art and sound are named placeholders), runs frames, feeds input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Index i of this list is both the tipo given to the item built from it and the request that
    /// item cures: Richiesta i, for i below 4, has tipiCheCurano[i] set.
    /// </summary>
    static readonly string[] items = { "Siringa", "Pasticche", "Carta Igienica", "Cibo" };

    // Residents walk in toward SpawnTarget, ahead of the nurse; the items stand a quarter turn or more to
    // her right. Random is seeded, so the same input gives the same run.
    public static void Build()
    {
        // Reset empties the scene before anything is made, so calling Build again starts from
        // nothing rather than adding a second copy of every object.
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        // This is set after Reset, which puts timeScale back to 1. At 0, Step gives deltaTime 0,
        // so Time.time does not move and physics, agent movement and triggers are skipped, while
        // Start and Update still run each frame.
        Time.timeScale = 0;
        // The key colours are red at 0 and green at 1, so Evaluate(0.5) lerps halfway to (0.5,
        // 0.5, 0); the same gradient goes to the reputation bar and to every resident.
        var redToGreen = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(1, 0, 0), 0), new GradientColorKey(new Color(0, 1, 0), 1) } };

        GameObject nurse = Make("Infermieramentaziona");
        nurse.AddComponent<SphereCollider>();
        nurse.AddComponent<Rigidbody>().drag = 5;
        nurse.AddComponent<Movimentazione>();
        GameObject view = Make("Camera", nurse, tag: "MainCamera");
        view.AddComponent<Camera>();
        view.AddComponent<FPCamera>().rotationLerp = 10;
        GameObject hand = Make("Mano", view);
        Animator handAnimator = hand.AddComponent<Animator>();
        // Playing the Attacca state on this Animator sends UpdateMano to the hand object's
        // scripts, which include the Schifo added next.
        handAnimator.events["Attacca"] = nameof(Schifo.UpdateMano);
        Schifo schifo = hand.AddComponent<Schifo>();

        GameObject gui = Make("GUI");
        Reputation reputation = gui.AddComponent<Reputation>();
        reputation.initialReputation = 50;
        reputation.colore = redToGreen;
        reputation.slider = Make("Reputazione", gui).AddComponent<Slider>();
        reputation.fillArea = Make("Fill", reputation.slider.gameObject).AddComponent<Image>();
        reputation.USUCK = Make("USUCK", gui);
        reputation.Awesome = Make("Awesome", gui);
        // The HUD starts inactive, so Engine.Live skips it: its Inventario gets no Start or Update
        // and Show leaves it out until it is set active. The menu holds it as InGameHUD.
        GameObject hud = Make("HUD", gui, active: false);
        Inventario inventario = schifo.inv = hud.AddComponent<Inventario>();
        inventario.Raccogli = KeyCode.E;
        inventario.distanzaRaccogli = 3;
        inventario.animatorMano = handAnimator;
        for (int i = 0; i < 4; i++)
        {
            // Slots are named Slot1 to Slot4, each with an Icona image that starts switched off.
            inventario.slot[i] = Make("Slot" + (i + 1), hud);
            Make("Icona", inventario.slot[i]).AddComponent<Image>().enabled = false;
        }

        for (byte i = 0; i < 4; i++)
        {
            // Yaw runs 90, 120, 150 and 180 degrees, and its sine and cosine put each item 2 units
            // from the origin: i = 0 gives (2, 0, 0), i = 1 gives about (1.73, 0, -1), and i = 3
            // gives (0, 0, -2), straight behind a nurse facing +z.
            float yaw = (90 + 30 * i) * MathF.PI / 180;
            GameObject item = Make(items[i], position: new Vector3(2 * MathF.Sin(yaw), 0, 2 * MathF.Cos(yaw)), tag: "Item");
            // A ray from the origin aimed at an item centre reaches this sphere after 2 - 0.3 =
            // 1.7 units, so a Raycast with a maxDistance of 1.7 or more hits it.
            item.AddComponent<SphereCollider>().radius = 0.3f;
            // The outline starts off, and Show prints [lit] for an object only while its Outline
            // is enabled.
            item.AddComponent<Outline>().enabled = false;
            Oggetto oggetto = item.AddComponent<Oggetto>();
            (oggetto.tipo, oggetto.sprite, oggetto.mano) = (i, new Sprite { name = items[i] }, Make("Mano " + items[i], hand, active: false));
        }

        GameObject catalogue = Make("Richieste");
        for (int i = 0; i < 6; i++)
        {
            Richiesta richiesta = Make("Richiesta" + i, catalogue).AddComponent<Richiesta>();
            // Only the first four requests are cured by an item; request 4 (Parla) and request 5
            // (Voglio morire) have no tipiCheCurano entry set.
            if (i < 4) richiesta.tipiCheCurano[i] = true;
            (richiesta.Parla, richiesta.voglioMorire, richiesta.tempo) = (i == 4, i == 5, 20);
            richiesta.sprite = new Sprite { name = i < 4 ? "Vuole " + items[i] : i == 4 ? "Parla" : "Voglio morire" };
        }

        Make("SpawnTarget", position: new Vector3(0, 0, 2));
        // The door's trigger fires when a sphere's centre comes within 0.2 plus that sphere's
        // radius. A resident's default radius of 0.5 makes 0.7, and SpawnTarget is 0.3 from the
        // door, so a resident standing at SpawnTarget overlaps it.
        GameObject door = Make("Porta", position: new Vector3(0.3f, 0, 2));
        door.AddComponent<SphereCollider>().isTrigger = true;
        door.GetComponent<SphereCollider>().radius = 0.2f;
        door.AddComponent<Trigger>();
        // Prefabs is inactive, so the residents built under it never run. Instantiate copies the
        // resident's own activeSelf, which is true, and gives a parentless clone, so clones are
        // live.
        GameObject prefabs = Make("Prefabs", active: false);
        Spawn spawn = Make("Spawn", position: new Vector3(5, 0, 2)).AddComponent<Spawn>();
        (spawn.reputation, spawn.delaySpawn) = (reputation, new Vector2(3, 6));
        for (int i = 0; i < 2; i++) spawn.Vecchio[i] = Resident("Vecchio" + (i + 1), prefabs, redToGreen);

        StartMenu menu = Make("Menu").AddComponent<StartMenu>();
        (menu.InGameHUD, menu.credits) = (hud, Make("Credits", menu.gameObject, active: false));
        GameObject ambient = Make("Ambiente");
        ambient.AddComponent<AudioSource>();
        PlayRandomAudio music = ambient.AddComponent<PlayRandomAudio>();
        music.secondiDelay = 30;
        Clips(music.clip, "Ambiente");
    }

    static GameObject Resident(string name, GameObject prefabs, Gradient colore)
    {
        GameObject resident = Make(name, prefabs, tag: "Vecchio");
        resident.AddComponent<SphereCollider>();
        Rigidbody body = resident.AddComponent<Rigidbody>();
        (body.isKinematic, body.drag) = (true, 2);
        // The body is kinematic, so Rigidbody.Simulate and AddForce leave it alone and only the
        // agent moves it: at speed 1 and 0.02 s frames, it covers 0.02 units a frame.
        resident.AddComponent<NavMeshAgent>().speed = 1;
        resident.AddComponent<AudioSource>();
        resident.AddComponent<Outline>().enabled = false;
        resident.AddComponent<PuliziaKontatti>().enabled = false;
        Vecchio vecchio = resident.AddComponent<Vecchio>();
        (vecchio.goToSpawnTarget, vecchio.colore, vecchio.durataCadavere, vecchio.maxDistanceRandomTarget) = (true, colore, 8, 1);
        (vecchio.tempoRandomRichieste, vecchio.changeDestinationTimeRandom) = (new Vector2(3, 8), new Vector2(2, 4));
        // Clips fills the arrays Vecchio already holds, naming them Voglio morire 1, Voglio morire
        // 2 and so on, up to each array's own length.
        Clips(vecchio.voglioMorire, "Voglio morire");
        Clips(vecchio.requests, "Richiesta");
        Clips(vecchio.satisfaction, "Grazie");
        Clips(vecchio.random, "Frase");
        vecchio.camminata = resident.AddComponent<Animator>();
        // The canvas sits one unit above the resident. The speech bubble under it starts inactive,
        // so Show lists it only once something activates it.
        GameObject canvas = Make("Canvas", resident, new Vector3(0, 1, 0));
        canvas.AddComponent<Canvas>();
        vecchio.img = Make("Fumetto", canvas, active: false);
        vecchio.Fumetto = Make("Richiesta", vecchio.img).AddComponent<Image>();
        vecchio.Tempo = Make("Tempo", vecchio.img).AddComponent<Image>();
        return resident;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default, string tag = "Untagged", bool active = true)
    {
        var made = new GameObject(name) { tag = tag };
        // With worldPositionStays false, the parent's pose is not folded into localPosition;
        // without a parent, the object stays in Engine.roots, where its constructor put it.
        if (parent) made.transform.SetParent(parent.transform, false);
        made.transform.localPosition = position;
        made.SetActive(active);
        return made;
    }

    static void Clips(AudioClip[] clips, string name)
    {
        // An empty array is left as it is, and the names count from 1.
        for (int i = 0; i < clips.Length; i++) clips[i] = new AudioClip { name = name + " " + (i + 1) };
    }

    // One step of the input, as README says.
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Runs of spaces count as one, and a blank line or a line led by # does nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // send Name Method finds the first active object of that name and calls Method on its
        // scripts; a name matching no active object does nothing.
        if (words[0] == "send") GameObject.Find(words[1])?.SendMessage(words[2]);
        else if (words[0] == "show") Show(words.Length > 1 ? GameObject.Find(words[1])?.transform : null, "");
        else
        {
            // A leading number is a frame count: "50 W MouseX=0.5" runs 50 frames with W held and
            // the Mouse X axis at 0.5 (the name gets its space, and the value is parsed in
            // invariant culture), while a line with no number runs one frame.
            bool counted = int.TryParse(words[0], out int frames);
            foreach (string word in words.Skip(counted ? 1 : 0))
                if (word.Split('=') is [string axis, string value]) Input.axes[axis.Replace("Mouse", "Mouse ")] = float.Parse(value, CultureInfo.InvariantCulture);
                else Input.held.Add(Enum.Parse<KeyCode>(word));
            // Every held key counts as pressed on the first frame only, since down is cleared
            // after each step, so GetKeyDown sees it once while GetKey sees it for the whole line.
            Input.down.UnionWith(Input.held);
            // Frames stop early once Application.Quit is called. At 0.02 s each, 50 frames make
            // one second at timeScale 1.
            for (int i = 0; i < (counted ? frames : 1) && !Application.hasQuit; i++)
            {
                Engine.Step(0.02f);
                Input.down.Clear();
            }
            // Keys and axes are released after the line, so input never carries over to the next
            // one.
            Input.held.Clear();
            Input.axes.Clear();
        }
    }

    // The time and cursor, then each active object under its parent, with what its parts show.
    static void Show(Transform only, string indent)
    {
        // The header is printed once, by the top call; recursive calls pass a non-empty indent.
        if (indent == "") Console.WriteLine($"time {Time.time:0.00}  cursor {Cursor.lockState}{(Cursor.visible ? " visible" : "")}");
        // With a transform given, only its subtree is shown; "show" with no name, or with a name
        // not found, lists every root.
        foreach (Transform t in only ? new[] { only } : Engine.roots.ToArray())
        {
            // An inactive object is skipped along with all its children.
            if (!t.gameObject.activeSelf) continue;
            // Since w is the cosine of half the turn, "facing" is printed once w drops below
            // 0.9999, which is past a turn of about 1.6 degrees.
            string line = indent + t.gameObject.name + " " + t.position + (t.localRotation.w < 0.9999f ? " facing " + t.rotation.eulerAngles : "");
            if (t.localScale.x != 1) line += $" scale {t.localScale.x:0.00}";
            foreach (Component part in t.gameObject.GetComponents<Component>())
                line += part switch
                {
                    Image i => $" [image {i.sprite?.name}{(i.enabled ? "" : " off")} fill {i.fillAmount:0.00} {i.color}]",
                    Slider s => $" [slider {s.value}]",
                    AudioSource a when a.isPlaying => $" [audio {a.clip?.name}]",
                    Animator a => $" [animator {a.state ?? "-"}{(a.enabled ? "" : " off")}]",
                    Rigidbody r when !r.isKinematic => $" [velocity {r.velocity}]",
                    Outline o when o.enabled => " [lit]",
                    _ => "",
                };
            Console.WriteLine(line);
            // Each level of children is indented two more spaces.
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
        }
    }
}
