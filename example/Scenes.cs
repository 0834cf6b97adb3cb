/*
 * Builds the game's two scenes and loads the first. Start registers one builder per level name
 * with Host, asks for "Character" and runs a single frame; at the end of that frame Host destroys
 * the objects that are not kept and calls the builder. Each builder creates GameObjects, adds
 * components, and hands the scripts their references and blank assets directly. Every collider
 * sits at its own x, y spot, so a tap at one collider's screen point meets only that box.
 */
using UnityEngine;

/// <summary>
/// Builds the game's two scenes in code, with blank placeholder art: silent one-second clips,
/// animation clips with only a name and a length, and empty sprites. The camera looks along z, so a
/// collider's screen point is its x and y.
/// </summary>
public static class Scenes {
    public static readonly string[] Buttons = { "Clap", "Dance", "Mock", "ROFL", "Hi", "Sleep", "FaceDown", "RocketSlide" };

    /// <summary>
    /// Registers both scenes and loads "Character".
    /// </summary>
    public static void Start() {
        Host.AddScene("Character", BuildCharacter);
        Host.AddScene("Sprite", BuildSprite);
        // LoadLevel only marks the level pending, and Frame builds it at the frame's end. The
        // scene therefore exists when Start returns, but its components get their Start and Update
        // calls only from the next frame on.
        Application.LoadLevel("Character");
        Host.Frame();
    }

    private static void BuildCharacter() {
        // Both cameras carry the MainCamera tag. Camera.main takes the first active one in
        // creation order, so this one serves until it is hidden, and then SlideCam takes over.
        GameObject mainCam = Tagged("Main Camera", "MainCamera");
        mainCam.AddComponent<Camera>();
        GameObject slideCam = Tagged("SlideCam", "MainCamera");
        slideCam.AddComponent<Camera>();
        GameObject slideAnim = new GameObject("SlideAnim");
        // Once inactive it is invisible to GameObject.Find, so the buttons below get the reference
        // itself.
        slideAnim.SetActive(false);

        GameObject player = Tagged("Player", "Player");
        player.AddComponent<Animation>();
        // The boxes are 10 units ahead of the cameras, which stay at (0, 0, 0). A tap at (0, 2)
        // casts a ray from there along z and meets the head's near face 9.5 units away.
        Collider("Head", 0, 2, 10).tag = "Head";
        Collider("RLeg", -1, -2, 10).tag = "RLeg";
        Collider("LLeg", 1, -2, 10).tag = "LLeg";

        GameObject character = new GameObject("Character");
        character.AddComponent<AudioSource>();
        character.AddComponent<VoiceRepeater>();
        ExampleVoiceRepeater example = character.AddComponent<ExampleVoiceRepeater>();
        example.PlayerChar = player;
        // Each animation clip carries only a name and a length in seconds, and the script gets
        // them and the player object directly.
        example.headhit = Anim("HeadHit", 1);
        example.headhitfall = Anim("HeadHitFall", 1.5f);
        example.rightlegup = Anim("RightLegUp", 1);
        example.leftlegup = Anim("LeftLegUp", 1);

        GameObject bgm = Tagged("BGM", "BGM");
        bgm.AddComponent<AudioSource>();
        BGMManager music = bgm.AddComponent<BGMManager>();
        music.Gameintro = Clip("Gameintro");
        music.HiClip = Clip("HiClip");
        music.DanceClip = Clip("DanceClip");
        music.MockClip = Clip("MockClip");
        music.ClappingClip = Clip("ClappingClip");
        music.ROFLClip = Clip("ROFLClip");
        music.SlidingClip = Clip("SlidingClip");
        music.FaceDownClip = Clip("FaceDownClip");
        music.SleepingClip = Clip("SleepingClip");
        music.HeadHitClip = Clip("HeadHitClip");
        music.HeadHitFallClip = Clip("HeadHitFallClip");
        music.LegTouchClip = Clip("LegTouchClip");

        GameObject vfx = Tagged("VFX", "VFX");
        vfx.AddComponent<AudioSource>();
        vfx.AddComponent<VFXManager>().ButtonClick = Clip("ButtonClick");

        // x = 2i - 7 places the eight buttons 2 units apart on y = -4, from Clap at -7 to
        // RocketSlide at 7. They are 5 units ahead, nearer than the head and legs but never on the
        // same x, y.
        for (int i = 0; i < Buttons.Length; i++) {
            PlayAnimScript button = Collider(Buttons[i], 2 * i - 7, -4, 5).AddComponent<PlayAnimScript>();
            // Dance gets a 2.5-second clip and every other button a 2-second one.
            button.anim = Anim(Buttons[i], Buttons[i] == "Dance" ? 2.5f : 2);
            // All buttons share the same character, cameras and slide object.
            button.Repeater = character;
            button.MainCam = mainCam;
            button.SlideAnim = slideAnim;
            button.SlideCam = slideCam;
        }
        // (6, 4) is clear of every other box in this scene, and the Sprite scene puts its own
        // switch at the same spot.
        Collider("ToSprite", 6, 4, 5).AddComponent<ExampleChangeScene>().scene = "Sprite";
    }

    private static void BuildSprite() {
        Tagged("Main Camera", "MainCamera").AddComponent<Camera>();
        GameObject hear = new GameObject("Hear");
        hear.AddComponent<Renderer>();
        GameObject mouth = new GameObject("Mouth");
        SpriteRenderer sRender = mouth.AddComponent<SpriteRenderer>();
        mouth.AddComponent<AudioSource>();
        mouth.AddComponent<VoiceRepeater>();
        ExampleVoiceRepeaterSprite example = mouth.AddComponent<ExampleVoiceRepeaterSprite>();
        example.sprites = new Sprite[4];
        // Sprite i is named Mouth i, so index and name digit match.
        for (int i = 0; i < 4; i++) {
            example.sprites[i] = new Sprite { name = "Mouth" + i };
        }
        example.sRender = sRender;
        example.hear = hear;
        // Two bare objects named Listening and Talking make up the script's debug array.
        example.debugTxt = new[] { new GameObject("Listening"), new GameObject("Talking") };
        Collider("ToCharacter", 6, 4, 5).AddComponent<ExampleChangeScene>().scene = "Character";
    }

    private static GameObject Tagged(string name, string tag) {
        // The initializer sets the tag after the constructor has already added the object to the
        // scene list.
        return new GameObject(name) { tag = tag };
    }

    private static GameObject Collider(string name, float x, float y, float z) {
        GameObject gameObject = new GameObject(name);
        // A box of the default size 1 × 1 × 1 is hit by a ray whose x and y lie within 0.5 of this
        // position.
        gameObject.transform.position = new Vector3(x, y, z);
        gameObject.AddComponent<BoxCollider>();
        return gameObject;
    }

    private static AnimationClip Anim(string name, float length) {
        return new AnimationClip { name = name, length = length };
    }

    private static AudioClip Clip(string name) {
        // 44100 samples at 44100 Hz on one channel make one second.
        return AudioClip.Create(name, 44100, 1, 44100, false, false);
    }
}
