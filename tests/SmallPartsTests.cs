/*
 * Exercises small standalone parts of the game through the test harness. The subtitle mixer is
 * driven directly with hand-set input weights. Scene components are built inside Helpers.Load and
 * then advanced with Engine.Run or Engine.Step, and a few static helpers are called outright. Each
 * test calls Engine.Reset first so objects, time and scenes from an earlier test do not carry
 * over, and the locals filled inside the load callback are read back afterwards for the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using CTI;
using Pelnovan;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class SmallPartsTests
{
    [Fact]
    public void J24_SubtitleMixerShowsTheClipWeightedOverHalf()
    {
        Engine.Reset();
        var graph = PlayableGraph.Create();
        // A mixer with two inputs, one for each subtitle clip connected below.
        var mixer = ScriptableObject.CreateInstance<SubtitleTrack>().CreateTrackMixer(graph, null, 2);
        var clips = new[] { "Hello", "Bye" }.Select(t =>
        {
            var clip = ScriptableObject.CreateInstance<SubtitleData>();
            clip.subtitleData.text = t;
            // Green 0.5 and alpha 1 let the later checks tell the clip's own colour apart from the
            // alpha the mixer produces.
            clip.subtitleData.color = new Color(1, 0.5f, 0, 1);
            return clip.CreatePlayable(graph, null);
        }).ToArray();
        graph.Connect(clips[0], 0, mixer, 0);
        graph.Connect(clips[1], 0, mixer, 1);
        var text = new GameObject("Subtitle").AddComponent<Text>();
        // The behaviour is called directly with the Text as its player data, so no graph
        // evaluation or output binding is needed.
        var behaviour = ((ScriptPlayable<SubtitleMixer>)mixer).GetBehaviour();

        // Only the first input is over half, so its text is shown. Green keeps the clip's 0.5,
        // while alpha comes out at 0.5 rather than the clip's 1.
        mixer.SetInputWeight(0, 0.75f);
        mixer.SetInputWeight(1, 0.25f);
        behaviour.ProcessFrame(mixer, default(FrameData), text);
        Assert.Equal("Hello", text.text);
        Assert.Equal(0.5f, text.color.g);
        Assert.Equal(0.5f, text.color.a, 3);

        // At an even split neither input is over half, so the text is cleared and made fully
        // transparent.
        mixer.SetInputWeight(0, 0.5f);
        mixer.SetInputWeight(1, 0.5f);
        behaviour.ProcessFrame(mixer, default(FrameData), text);
        Assert.Equal("", text.text);
        Assert.Equal(0, text.color.a);

        // Even at full weight a paused clip is not shown.
        mixer.SetInputWeight(0, 1);
        clips[0].Pause();
        clips[1].Pause();
        behaviour.ProcessFrame(mixer, default(FrameData), text);
        Assert.Equal("", text.text);
    }

    [Fact]
    public void J25_SpinnersScreensVideoAndScrollHint()
    {
        Engine.Reset();
        Transform[] spinners = null;
        MeshRenderer screen = null;
        VideoPlayer player = null;
        VideoClip linux = new VideoClip(), other = new VideoClip();
        Scrollbar bar = null;
        GameObject hint = null;
        var materials = new List<Material> { new Material(), new Material(), new Material() };
        Helpers.Load("Small", () =>
        {
            // rotate, rortate and rotrate each spin about a different axis. After one second the
            // asserts expect 25 about y, 25 about z and -25 about x.
            spinners = new[] { Scenes.Make("a").AddComponent<rotate>().transform, Scenes.Make("b").AddComponent<rortate>().transform, Scenes.Make("c").AddComponent<rotrate>().transform };
            screen = Scenes.Make("Tv").AddComponent<MeshRenderer>();
            var tv = screen.gameObject.AddComponent<tv_programming>();
            tv.materials = materials;
            tv.MaterialRate = 0.5f;
            player = Scenes.Make("Video").AddComponent<VideoPlayer>();
            var init = player.gameObject.AddComponent<InitVideoForPlatform>();
            init.targetPlayer = player;
            init.videoForLinux = linux;
            init.videoForOtherPlatforms = other;
            hint = Scenes.Make("Hint");
            bar = Scenes.Make("Bar").AddComponent<Scrollbar>();
            bar.direction = Scrollbar.Direction.BottomToTop;
            var scroll = Scenes.Make("Scroll");
            // Hands the hint object to the helper's scrollDownImage member; the later steps only
            // toggle that object.
            scroll.AddComponent<ScrollDownHelper>().Set("scrollDownImage", hint);
            // No ScrollRect is added by hand, so this line expects one to be present after
            // ScrollDownHelper is added.
            scroll.GetComponent<ScrollRect>().verticalScrollbar = bar;
        });
        // The clip is chosen from Application.platform at load, before any frame has run.
        Assert.Same(Application.platform == RuntimePlatform.LinuxPlayer ? linux : other, player.clip);
        Engine.Run(1);
        Helpers.Turned(spinners[0].rotation, 0, 25, 0);
        Helpers.Turned(spinners[1].rotation, 0, 0, 25);
        Helpers.Turned(spinners[2].rotation, -25, 0, 0);
        // With MaterialRate 0.5 the asserts fit one material every 0.5 s, wrapping at the end of
        // the list. One second gives index 2, and 1.5 s gives 3, which wraps to 0.
        Assert.Same(materials[2], screen.material);
        Engine.Run(0.5f);
        Assert.Same(materials[0], screen.material);

        // The hint shows at the top, with content below, and hides at the bottom.
        bar.value = 0.95f;
        // Each Step gives the helper one frame to react to the new scrollbar value or direction.
        Engine.Step();
        Assert.True(hint.activeSelf);
        bar.value = 0.05f;
        Engine.Step();
        Assert.False(hint.activeSelf);
        // Flipping the direction changes which end counts as the top. The 0.05 left from before is
        // now near the top, so the hint shows.
        bar.direction = Scrollbar.Direction.TopToBottom;
        Engine.Step();
        Assert.True(hint.activeSelf);
        bar.value = 0.95f;
        Engine.Step();
        Assert.False(hint.activeSelf);
        bar.value = 0.5f;
        // With vertical scrolling off, the hint stays hidden even halfway down.
        GameObject.Find("Scroll").GetComponent<ScrollRect>().vertical = false;
        Engine.Step();
        Assert.False(hint.activeSelf);
    }

    [Fact]
    public void J25_SmallComponentsAndHelpers()
    {
        Engine.Reset();
        GameObject npc = null, panel = null, keep = null;
        FootstepLookup lookup = null;
        var step = Scenes.Silence("step", 0.1f);
        Helpers.Load("Small", () =>
        {
            var model = Scenes.Make("Model");
            // The Head sits 2 units above the model root, which the position check below relies
            // on.
            Scenes.Make("Head", model.transform, new Vector3(0, 2, 0));
            var avatar = ScriptableObject.CreateInstance<AvatarAsset>();
            avatar.ModelPrefab = model;
            npc = Scenes.Make("Npc", null, new Vector3(5, 0, 5));
            npc.AddComponent<AvatarNPC>().Avatar = avatar;
            panel = Scenes.Make("Panel");
            // Inventory is expected to hide the panel it is given during load.
            Scenes.Make("Inventory").AddComponent<Inventory>().InventoryPanel = panel;
            keep = Scenes.Make("Keep");
            keep.AddComponent<DontDestroy>();
            Scenes.Make("InputField");
            Scenes.Make("KeypadButton7").AddComponent<KeypadButton>();
            lookup = Scenes.Make("FootstepLookup").AddComponent<FootstepLookup>();
            lookup.labelClips = new[] { new FootstepLookup.LabelClip { label = "grass", clip = step } };
        });
        // AvatarNPC is expected to have put a copy of the model under the NPC as its first child.
        var copy = npc.transform.GetChild(0);
        Assert.Equal(HideFlags.HideAndDontSave, copy.gameObject.hideFlags);
        Helpers.Turned(copy.rotation, 0, 0, 0);
        // The NPC's (5,0,5) plus the Head's local (0,2,0) gives (5,2,5), so the copy sits at the
        // NPC with no extra offset or turn.
        Assert.Equal(new Vector3(5, 2, 5), copy.GetChild(0).position);
        // The copy's hide flags keep it out of AllSceneObjects, while the NPC itself stays listed.
        Assert.DoesNotContain(copy.gameObject, Pelnovan.Helpers.AllSceneObjects());
        Assert.Contains(npc, Pelnovan.Helpers.AllSceneObjects());
        // Breadcrumb names run from the object up through each parent to the root.
        Assert.Equal("Head > Model(Clone) > Npc", copy.GetChild(0).gameObject.BreadcrumbName());
        Assert.False(panel.activeSelf);
        // The asserted 7 matches the digit at the end of the object's name.
        Assert.Equal(7, GameObject.Find("KeypadButton7").GetComponent<KeypadButton>().buttonId);
        // Each label/clip pair becomes an entry in map; no thud clips were given, so thudMap stays
        // empty.
        Assert.Same(step, lookup.map["grass"]);
        Assert.Empty(lookup.thudMap);

        var items = new GameObject("Items").AddComponent<ItemsList>();
        items.items.Add(new ItemDetails { id = "a", ItemName = "first" });
        items.items.Add(new ItemDetails { id = "a", ItemName = "second" });
        // With two items under the same id, the lookup returns the first one added; an unknown id
        // gives null.
        Assert.Equal("first", items.getItemByID("a").ItemName);
        Assert.Null(items.getItemByID("b"));

        // Both x and y of the resulting global shader vector are expected to be 81 for these
        // arguments.
        CTI_Utils.SetTranslucentLightingFade(10, 0.5f);
        var fade = Shader.GetGlobalVector("_CTI_TransFade");
        Assert.Equal(81, fade.x, 3);
        Assert.Equal(81, fade.y, 3);

        // Loading another scene destroys the NPC but keeps the object with DontDestroy. The
        // asserts use Unity's object-to-bool check, which is false once an object is destroyed.
        Engine.AddScene("Next", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        Engine.Step();
        Assert.True(keep);
        Assert.False(npc);
    }
}
