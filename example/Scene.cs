/*
 * Builds a fresh scene and returns its GameProcess, which the host and the tests drive. A rig
 * carries the camera, and the camera carries GameProcess and GenerateV3, so Camera.main reaches
 * both; the rig also parents the three clouds. The player and the Lose, Start and Tutorial panels
 * begin inactive, and only the Menu panel starts at full alpha. Block and trap prefabs sit under
 * an inactive parent, and GenerateV3 clones them as it lays the path.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in its plainest form, as Unity would load it: boxes for the objects,
/// empty panels for the UI, and the values that the inspector would hold.
/// </summary>
public static class Scene
{
    public static GameProcess Build()
    {
        // Clearing first drops every object, pending destroy, cached pref and held touch of an
        // earlier build, so a second Build starts empty and rereads the prefs file.
        Engine.Clear();
        GameObject rig = new GameObject("Rig");
        rig.AddComponent<CameraMove1>();
        // The MainCamera tag is what Camera.main looks for, and Invisibility reads invisspeed
        // through it.
        GameObject camera = Child(rig, "Main Camera", "MainCamera", new Vector3(0, 4, 5));
        camera.AddComponent<Camera>();
        GameProcess game = camera.AddComponent<GameProcess>();
        GenerateV3 generate = camera.AddComponent<GenerateV3>();
        game.invisspeed = 2;
        generate.speed = 5;
        generate.cloudspeed = 2;
        generate.framestime = 150;
        game.clouds = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Cloud i sits at x = 4i - 4 and z = 12i - 12 under the rig, so cloud 0 is at (-4, -3,
            // -12) and cloud 2 is at (4, -3, 12).
            game.clouds[i] = Child(rig, "Cloud", "Untagged", new Vector3(i * 4 - 4, -3, i * 12 - 12));
            game.clouds[i].AddComponent<CloudMove>();
        }

        game.player = new GameObject("Player") { tag = "Player" };
        CubeMove cube = game.player.AddComponent<CubeMove>();
        cube.frames = 14;
        cube.jumpspeed = 5;
        cube.jumpspeednow = 5;
        game.player.AddComponent<Rigidbody>();
        game.player.AddComponent<BoxCollider>();
        game.player.SetActive(false);

        // The prefabs: blockid 1 plain, 2 jump, 3 reverse, 4 slow, 5 teleport, 6 blind.
        GameObject prefabs = new GameObject("Prefabs");
        // Under this inactive parent the prefabs get no messages, physics or finds. Instantiate
        // clones them with no parent, so the clones are active.
        prefabs.SetActive(false);
        // Entry i belongs to blockid i + 1, and the null entry is the plain block, which gets no
        // extra trigger.
        string[] tags = { null, "Jump", "Reverse", "Slow", "Teleport", "Blind" };
        generate.blocks = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject block = Child(prefabs, "Block", "Block", new Vector3(0, 0, 0));
            block.AddComponent<BoxCollider>();
            block.AddComponent<Block>();
            // Every block carries a Timer trigger 0.5 wide and a Delete trigger 1 wide.
            Trigger(block, "Trigger", "Timer", 0.5f).AddComponent<BlockTimer>();
            Trigger(block, "Delete", "Delete", 1).AddComponent<Delete>();
            if (tags[i] == "Teleport")
            {
                Trigger(block, "Teleporting", "Teleport", 0.5f).AddComponent<Teleport>();
            }
            else if (tags[i] != null)
            {
                Trigger(block, tags[i], tags[i], 0.5f);
            }
            generate.blocks[i] = block;
        }
        // The trap is tagged Block too, so counts of Block-tagged objects include traps.
        generate.trap = Child(prefabs, "Trap", "Block", new Vector3(0, 0, 0));
        generate.trap.AddComponent<BoxCollider>();
        Trigger(generate.trap, "Dead", "Dead", 0.5f);

        // The UI: each faded panel has a CanvasGroup and an Invisibility.
        game.invismain = new[] { Panel(null, "Menu", 1) };
        game.invislose = new[] { Panel(null, "Lose", 0) };
        game.invisstart = new[] { Panel(null, "Start", 0) };
        game.invislose[0].SetActive(false);
        game.invisstart[0].SetActive(false);
        game.best = Child(game.invislose[0], "Best", "Untagged", new Vector3(0, 0, 0)).AddComponent<Text>();
        game.scoretext = Child(game.invisstart[0], "Score", "Untagged", new Vector3(0, 0, 0)).AddComponent<Text>();
        game.learn = new GameObject("Tutorial");
        game.learn.SetActive(false);
        game.learnsteps = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            game.learnsteps[i] = Panel(game.learn, "Step" + (i + 1), 0);
        }
        game.incbutton = Child(game.learn, "Next", "Untagged", new Vector3(0, 0, 0));
        game.incbutton.SetActive(false);
        game.soundbutton = new GameObject("Sound").AddComponent<Button>();
        game.soundon = new Sprite { name = "SoundOn" };
        game.soundoff = new Sprite { name = "SoundOff" };
        game.soundbutton.image.sprite = game.soundon;
        return game;
    }

    static GameObject Child(GameObject parent, string name, string tag, Vector3 localPosition)
    {
        GameObject child = new GameObject(name) { tag = tag };
        // With worldPositionStays false, the position set next is taken relative to the parent,
        // and a null parent leaves the object at the root.
        child.transform.SetParent(parent?.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>A thin trigger box just above a block's top.</summary>
    static GameObject Trigger(GameObject block, string name, string tag, float width)
    {
        // The block's box is a unit cube, so its top is at 0.5, and a trigger 0.2 high centred at
        // 0.6 spans 0.5 to 0.7.
        GameObject trigger = Child(block, name, tag, new Vector3(0, 0.6f, 0));
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, 0.2f, width);
        return trigger;
    }

    static GameObject Panel(GameObject parent, string name, float alpha)
    {
        GameObject panel = Child(parent, name, "Untagged", new Vector3(0, 0, 0));
        panel.AddComponent<CanvasGroup>().alpha = alpha;
        panel.AddComponent<Invisibility>();
        return panel;
    }
}
