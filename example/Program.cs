// The start: builds the arena scene in code, as a scene would hold it, and plays it on the engine
// stand-in in stubs/ from keys read on standard input. Art is blank placeholders: named clips and
// sprites, nothing else.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using StandIn;
using UnityEngine;

public static class Arena
{
    // Bosses and their shots are kept apart, and so are the player and the escort's shots.
    public const int bosslayer = 8, shotlayer = 9, playerlayer = 10, escortlayer = 11;
    /// <summary>
    /// The actors that build places when no names are given, in this order; each entry must match a
    /// case in actor.
    /// </summary>
    public static readonly string[] actors = { "yuzu", "内格小桃", "美游", "宫子", "空井咲", "萌绘导弹发射器", "切里诺雕像", "powerup", "food" };
    /// <summary>
    /// The words a line on standard input may use after its seconds; a line with any other word is
    /// skipped whole.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
        ["right"] = KeyCode.RightArrow, ["space"] = KeyCode.Space,
    };

    /// <summary>
    /// Builds either a new object in the scene or, with prefab set, one held out of the scene for
    /// Instantiate to copy. A radius of zero or less adds no collider, so such an object never
    /// comes into contact with anything.
    /// </summary>
    public static GameObject thing(string name, string tag, float x, float y, float radius, bool prefab = false)
    {
        GameObject g = prefab ? Host.prefab(name) : new GameObject(name);
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        if (radius > 0) g.AddComponent<CircleCollider2D>().radius = radius;
        return g;
    }

    /// <summary>
    /// A thing with a Rigidbody2D, so the host moves it by its velocity each step.
    /// </summary>
    static GameObject body(string name, string tag, float x, float y, float radius, bool prefab = false)
    {
        GameObject g = thing(name, tag, x, y, radius, prefab);
        g.AddComponent<Rigidbody2D>();
        return g;
    }

    /// <summary>
    /// One blank AudioClip per name, kept in the order given.
    /// </summary>
    static AudioClip[] clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static GameObject sounding(GameObject g, string clip)
    {
        g.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
        return g;
    }

    /// <summary>
    /// An enemy-tagged body of radius 1 on bosslayer, with an AudioSource that has no clip set.
    /// </summary>
    static GameObject boss(string name, float x, float y)
    {
        GameObject g = body(name, "enemy", x, y, 1);
        g.layer = bosslayer;
        g.AddComponent<AudioSource>();
        return g;
    }

    /// <summary>
    /// A prefab bullet on the given layer that the host keeps out of contact with other shots on
    /// that layer and with anything on the apart layer. For example, shot("flake", escortlayer,
    /// playerlayer, 5) lets the escort's flakes pass through the player. The ignored pairs are a
    /// set, so calling this again for the same layers adds nothing.
    /// </summary>
    public static GameObject shot(string name, int layer, int apart, float power)
    {
        GameObject g = body(name, "Untagged", 0, 0, 0.2f, true);
        g.layer = layer;
        g.AddComponent<RabbitBullet>().power = power;
        Physics2D.IgnoreLayerCollision(layer, layer);
        Physics2D.IgnoreLayerCollision(layer, apart);
        return g;
    }

    /// <summary>
    /// The bomb sits on shotlayer but sets no ignored pairs itself, so it follows whatever pairs
    /// shot() has set for that layer.
    /// </summary>
    public static GameObject bomb()
    {
        GameObject g = body("bomb", "Untagged", 0, 0, 0.3f, true);
        g.layer = shotlayer;
        g.AddComponent<BoommerCar>().part = Host.prefab("explosion");
        return g;
    }

    /// <summary>
    /// A prefab whose collider is a trigger, so its contacts arrive as OnTrigger messages; it
    /// carries its own impulse source and an explosion prefab.
    /// </summary>
    public static GameObject missile()
    {
        GameObject g = thing("missile", "missile", 0, 0, 0.5f, true);
        g.GetComponent<CircleCollider2D>().isTrigger = true;
        g.AddComponent<CinemachineImpulseSource>();
        g.AddComponent<萌绘导弹>().boom = Host.prefab("explosion");
        return g;
    }

    /// <summary>
    /// A prefab whose flakes fly on escortlayer and ignore playerlayer.
    /// </summary>
    public static GameObject escort()
    {
        GameObject g = Host.prefab("escort");
        g.AddComponent<AudioSource>();
        var e = g.AddComponent<红冬护卫队>();
        e.bullet = shot("flake", escortlayer, playerlayer, 5);
        e.clips = clips("hurrah", "volley");
        return g;
    }

    // The statue's beard, which brings the escort.
    public static GameObject beard()
    {
        GameObject g = thing("beard", "Untagged", 0, 0, 0.5f, true);
        g.GetComponent<CircleCollider2D>().isTrigger = true;
        // Each call builds a new escort prefab for the beard to hold.
        g.AddComponent<切里诺的胡子>().other = escort();
        return g;
    }

    public static GameObject background()
    {
        // A trigger of radius 30 at the origin, tagged background.
        GameObject g = thing("background", "background", 0, 0, 30);
        g.GetComponent<CircleCollider2D>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// The only body on playerlayer, tagged Player; its clips array holds hit, eat, powerup and
    /// dash in that order.
    /// </summary>
    public static player player1()
    {
        GameObject g = body("player1", "Player", 0, 0, 1);
        g.layer = playerlayer;
        g.AddComponent<AudioSource>();
        g.AddComponent<Animator>();
        var p = g.AddComponent<player>();
        p.dash = Host.prefab("dash");
        p.audioClips = clips("hit", "eat", "powerup", "dash");
        return p;
    }

    // The music: track 0 plays from the start.
    public static OneAudioManager audiomanager()
    {
        var g = new GameObject("audiomanager");
        AudioSource source = g.AddComponent<AudioSource>();
        var m = g.AddComponent<OneAudioManager>();
        m.clips = clips("track0", "track1");
        source.clip = m.clips[0];
        // Play runs at build time, before any step. OneAudioManager only takes its AudioSource in
        // Start, which the host sends on the first step.
        source.Play();
        return m;
    }

    /// <summary>
    /// cameramanager sets its shared instance in Start, so instance stays unset until the first
    /// step.
    /// </summary>
    public static cameramanager camera() => new GameObject("camera").AddComponent<cameramanager>();

    /// <summary>
    /// With prefab set, the actor is built outside the scene as a template, which is how 美游 gets
    /// its team. An unknown name prints a line and gives null.
    /// </summary>
    public static GameObject actor(string name, bool prefab = false)
    {
        switch (name)
        {
            case "yuzu":
            {
                GameObject g = sounding(body(name, "enemy", -8, 4, 0.5f, prefab), "squeak");
                g.AddComponent<Animator>();
                g.AddComponent<yuzu>().speed = 3;
                return g;
            }
            case "内格小桃":
            {
                // Its own collider is made a trigger and handed to the script as coll.
                GameObject g = sounding(body(name, "enemy", 8, -8, 0.5f, prefab), "bite");
                g.AddComponent<Animator>();
                var e = g.AddComponent<内格小桃>();
                e.speed = 10;
                e.coll = g.GetComponent<CircleCollider2D>();
                e.coll.isTrigger = true;
                return g;
            }
            case "美游":
            {
                GameObject g = boss(name, -8, -8);
                g.AddComponent<SpriteRenderer>().enabled = false;
                var b = g.AddComponent<美游>();
                b.teammembers = true;
                b.bullet = shot("bullet", shotlayer, bosslayer, 5);
                b.part = Host.prefab("sparkle").AddComponent<ParticleSystem>();
                b.clips = clips("wake", "shot");
                b.image = new[] { new Sprite { name = "far" }, new Sprite { name = "near" } };
                // Each team member is a separate prefab built by this same method: two yuzu and
                // one 内格小桃, each with its own collider, body and sound.
                b.teams = new[] { actor("yuzu", true), actor("内格小桃", true), actor("yuzu", true) };
                return g;
            }
            case "宫子":
            {
                var b = boss(name, 12, 12).AddComponent<宫子>();
                b.bullet = shot("bullet", shotlayer, bosslayer, 5);
                b.boommercar = bomb();
                b.clips = clips("arrive", "shot", "throw");
                return b.gameObject;
            }
            case "空井咲":
            {
                var b = boss(name, -12, 12).AddComponent<空井咲>();
                b.bullet = new[] { shot("bullet", shotlayer, bosslayer, 5), bomb() };
                b.clips = clips("arrive", "shot");
                return b.gameObject;
            }
            case "萌绘导弹发射器":
            {
                // The radius is 0, so the launcher itself has no collider.
                var b = thing(name, "Untagged", 0, -2, 0).AddComponent<萌绘导弹发射器>();
                b.shell = missile();
                b.range = Host.prefab("range");
                return b.gameObject;
            }
            case "切里诺雕像":
            {
                var b = thing(name, "Untagged", 0, 5, 1).AddComponent<切里诺雕像>();
                b.index = 3;
                b.beard = beard();
                return b.gameObject;
            }
            // The tag equals the name, so these two are told apart by tag.
            case "powerup": return thing(name, name, 5, 0, 0.5f);
            case "food": return thing(name, name, -5, 0, 0.5f);
        }
        Console.WriteLine($"unknown actor: {name}");
        return null;
    }

    /// <summary>
    /// The build order is background, player, music, camera, then the actors. With no names, every
    /// entry of actors is placed. Only the player is returned, for Main to watch.
    /// </summary>
    public static player build(params string[] names)
    {
        background();
        player p = player1();
        audiomanager();
        camera();
        foreach (string name in names.Length == 0 ? actors : names) actor(name);
        return p;
    }

    static void show(player p)
    {
        // Every scene object except the player, grouped by name. A name held once shows its
        // position; a repeated name shows only its count, as in bullet(Clone) x3.
        var others = Host.scene.Where(g => g != p.gameObject).GroupBy(g => g.name)
            .Select(n => n.Count() == 1 ? $"{n.Key} {n.First().transform.position}" : $"{n.Key} x{n.Count()}");
        Console.WriteLine($"{Host.time:0}s player1 {p.transform.position} gameover {p.gameover} | {string.Join(" | ", others)}");
    }

    // Each line is SECONDS KEY...: those keys are held for that many seconds, then released.
    public static void Main(string[] args)
    {
        // Command-line arguments pick the actors; with none, all of them are placed.
        player p = build(args);
        bool over = false;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // The invariant culture makes 1.5 parse the same whatever the machine's locale.
            if (!float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)
                || words.Skip(1).Any(w => !keys.ContainsKey(w)))
            {
                Console.WriteLine($"skipped, not SECONDS KEY...: {line}");
                continue;
            }
            List<KeyCode> held = words.Skip(1).Select(w => keys[w]).ToList();
            // Keys are pressed before the line's first step and released after its last, so
            // scripts see them held for the whole span. GetKeyUp then holds during the following
            // step.
            held.ForEach(Host.press);
            // Runs one step per 0.02 seconds, so 1.5 seconds gives 75 steps. Zero or negative
            // seconds give none, and the keys are pressed and released with no step between.
            for (int n = (int)MathF.Round(seconds * 50); n > 0; n--)
            {
                Host.step();
                // time*50 is the frame count, so the scene is shown once per whole second.
                if ((int)MathF.Round(Host.time * 50) % 50 == 0) show(p);
                // over keeps the previous value, so game over prints only when gameover turns
                // true, and again only if it turns false and back.
                if (p.gameover && !over) Console.WriteLine("game over");
                over = p.gameover;
            }
            held.ForEach(Host.release);
        }
    }
}
