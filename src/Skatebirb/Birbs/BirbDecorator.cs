/*
 * Dresses and animates one bird character in Unity. A skin name chooses one of five body rigs, and
 * the class then sets that rig's skin, beak/feet and eye materials and uses BirbFactory to spawn
 * and mount the beak, crest and clothing. ChangeSkin does the heavy work: it strips the clothing,
 * turns on only the matching animator, swaps materials, respawns the beak and crest, re-wears the
 * stripped items and replays cached animator defaults. Each frame, Update hides or restores the
 * hat, blends wing and crest shapes, derives a speed mood, drives the mood and reaction animator
 * parameters, bends clothing gravity while falling and swaps mission clothing. NPC defaults come
 * from serialized fields, and the player's come from saved keys.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using System.Collections.Generic;
using UnityEngine;
using Skatebirb.Gameplay;
using System;
using Skatebirb.Animation;
using PathologicalGames;


namespace Skatebirb.Birbs
{
    /// <summary>
    /// One instance per bird. Awake must allocate the per-slot arrays before Start or any clothing
    /// call runs, because every clothing path indexes those arrays without checking them.
    /// </summary>
    public class BirbDecorator : MonoBehaviour
    {
        // shared references:
        [Header("Shared References")]
        [SerializeField] protected Transform animationRoot;
        /// <summary>
        /// Optional. When it is null, Update skips speed moods, the crash eye flare, clothing
        /// gravity and mission clothing, and PlayBeakSound never treats this bird as the player's.
        /// </summary>
        [SerializeField] protected Skater ourSkater;
        // birb references:
        [Header("Birb References")]
        [SerializeField] protected SkinnedMeshRenderer birbMesh;
        [SerializeField] protected Animator birbAnimator;
        /// <summary>
        /// Supplies the wingFoldState that Update reads to blend the wing shapes on this rig's
        /// mesh.
        /// </summary>
        [SerializeField] protected BirdAnimState birbAnimState;
        /// <summary>
        /// Handed to every clothing item worn while this rig is active, through SetBoneColliders in
        /// ChangeClothing.
        /// </summary>
        [SerializeField] protected DynamicBoneCollider[] birbBoneColliders;

        // owl references:
        [Header("Owl References")]
        [SerializeField] protected SkinnedMeshRenderer owlMesh;
        [SerializeField] protected Animator owlAnimator;
        [SerializeField] protected BirdAnimState owlAnimState;
        [SerializeField] protected DynamicBoneCollider[] owlBoneColliders;

        // hawk references:
        [Header("Hawk References")]
        [SerializeField] protected SkinnedMeshRenderer hawkMesh;
        [SerializeField] protected Animator hawkAnimator;
        [SerializeField] protected BirdAnimState hawkAnimState;
        [SerializeField] protected DynamicBoneCollider[] hawkBoneColliders;

        // parrot references:
        [Header("Parrot References")]
        [SerializeField] protected SkinnedMeshRenderer parrotMesh;
        [SerializeField] protected Animator parrotAnimator;
        [SerializeField] protected BirdAnimState parrotAnimState;
        [SerializeField] protected DynamicBoneCollider[] parrotBoneColliders;

        // mystery references:
        [Header("Mystery References")]
        [SerializeField] protected SkinnedMeshRenderer mysteryMesh;
        [SerializeField] protected Animator mysteryAnimator;
        /// <summary>
        /// The Mystery rig has no anim-state field, so CurAnimState returns null for it and Update
        /// skips wing blending.
        /// </summary>
        [SerializeField] protected DynamicBoneCollider[] mysteryBoneColliders;

        // starting clothing/skin values, will only be applied to NPCs; The player birb will override with their personal customization values.
        [Header("Default Clothing/Skin")]
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultSkin;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultBeakOverride;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultCrestOverride;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultHat;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultGlasses;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultNeck;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultBelt;
        /// <summary>
        /// The two foot defaults and the in-beak default have no player-save getters, so
        /// ChangeIntoDefaultClothing reads these fields directly for every bird.
        /// </summary>
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultFootL;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultFootR;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultBack;
        [Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")]
        [SerializeField] string defaultInBeak;

        /// <summary>
        /// Makes every Default* getter read the saved player keys, exactly as it does for the
        /// actual player's bird.
        /// </summary>
        [Tooltip("If true, this (not actually the player) birb will wear the clothes assigned to the player.")]
        [SerializeField] bool wearPlayerClothes;

        /// <summary>
        /// Applied through SetCurMood at the end of ChangeIntoDefaultClothing, with reactions
        /// allowed, so a name that is also a reaction fires that reaction once.
        /// </summary>
        [Header("Moods")]
        [SerializeField] string defaultMood;


        /// <summary>
        /// Records the value each animator bool had the first time SetAnimBool touched it, keyed by
        /// parameter name. ChangeSkin replays these values onto the newly active animator. The
        /// value is read from whichever rig was current on that first write.
        /// </summary>
        private Dictionary<string, bool> animBoolDefaults = new Dictionary<string, bool>();
        /// <summary>
        /// The float counterpart of the bool defaults, filled on the first SetAnimFloat per name
        /// and replayed by ChangeSkin.
        /// </summary>
        private Dictionary<string, float> animFloatDefaults = new Dictionary<string, float>();

        // references for the player birb to save and load:
        const string defaultSlotsHeader = "clothing_slots__";


        // skin
        string skinName;
        /// <summary>
        /// Materials BirbFactory returned for the current skin. They stay null for the Mystery body
        /// type.
        /// </summary>
        Material curSkin;
        Material curBeakFeets;
        Material curEyes;
        /// <summary>
        /// Slots in CurMesh.materials for each material role. They start at the Birb layout and
        /// ChangeSkin overwrites them per body type. A nails index of -1 means the rig has no nails
        /// slot.
        /// </summary>
        int curBeakFeetsMatIndex = 1;
        int curEyesMatIndex = 2;
        int curNailsMatIndex = -1;

        // beak
        string beakOverrideName;
        /// <summary>
        /// The beak name actually spawned: the override if one is set, otherwise the skin's
        /// default. ChangeClothing switches on it to offset glasses and in-beak items.
        /// </summary>
        string curBeak;
        BirbClothing curBeakTop;
        BirbClothing curBeakBottom;

        // crest
        string crestOverrideName;
        BirbClothing curCrest;
        /// <summary>
        /// All skinned meshes under the spawned crest. Update reads weights from the first one and
        /// writes them to every one.
        /// </summary>
        SkinnedMeshRenderer[] curCrestMeshes;
        /// <summary>
        /// True only when every crest mesh has at least one blend shape. Update animates the flare
        /// only when this is true.
        /// </summary>
        bool crestHasBlendShapes;

        // body type
        BirbFactory.BirbBodyType curBodyType;

        // skin mat indexes
        int curSkinMatIndex;

        // clothing
        const string BeakType_Cockatiel = "Cockatiel Beak";
        /// <summary>
        /// Compared exactly with curBeak in ChangeClothing. The kakapo beak reuses the cockatiel
        /// offsets.
        /// </summary>
        const string BeakType_Parrot = "Parrot Beak";
        const string BeakType_Kakapo = "Kakapo Beak";
        const string BeakType_Kookaburra = "Kookaburra Beak";

        /// <summary>
        /// Parallel arrays indexed by ClothingSlots, each NumSlots (8) long. A slot can keep its
        /// name while its object is null: a hidden hat keeps its name so Update can wear it again
        /// later.
        /// </summary>
        string[] clothingNames;
        BirbClothing[] curClothing;

        /// <summary>
        /// The comma-separated mission goal list last applied to the player. Update compares it
        /// each frame to spot a change.
        /// </summary>
        string curMissionClothing;

        /// <summary>
        /// While true, Update despawns the hat object but keeps its name. Clearing it makes Update
        /// wear the same hat again.
        /// </summary>
        public bool hideHat;

        // skin material indexes
        const int SkinMatIndex_Birb = 0;
        /// <summary>
        /// Birb, owl and hawk rigs share the layout skin 0, beak/feet 1, eyes 2. Only the parrot
        /// rig has a fourth nails slot, which receives the beak/feet material.
        /// </summary>
        const int BeakFeetsMatIndex_Birb = 1;
        const int EyesMatIndex_Birb = 2;
        const int NailsMatIndex_Birb = -1;

        const int SkinMatIndex_Owl = 0;
        const int BeakFeetsMatIndex_Owl = 1;
        const int EyesMatIndex_Owl = 2;
        const int NailsMatIndex_Owl = -1;

        const int SkinMatIndex_Hawk = 0;
        const int BeakFeetsMatIndex_Hawk = 1;
        const int EyesMatIndex_Hawk = 2;
        const int NailsMatIndex_Hawk = -1;

        const int SkinMatIndex_Parrot = 0;
        const int BeakFeetsMatIndex_Parrot = 1;
        const int EyesMatIndex_Parrot = 2;
        const int NailsMatIndex_Parrot = 3;

        // animation params
        const string BodyTypeParam_HawkOwl = "bodytype_hawk_owl";

        // blendshape (wing size) params
        // indexes
        const int Shape_Birb_Folded = 1;
        /// <summary>
        /// Blend shape indexes are the same on all four rigs: Folded is 1 and VeryFolded is 0. Wing
        /// weights run from 0 to 100 and move at Shape_Wing_BlendRate units per second.
        /// </summary>
        const int Shape_Birb_VeryFolded = 0;
        const int Shape_Owl_Folded = 1;
        const int Shape_Owl_VeryFolded = 0;
        const int Shape_Hawk_Folded = 1;
        const int Shape_Hawk_VeryFolded = 0;
        const int Shape_Parrot_Folded = 1;
        const int Shape_Parrot_VeryFolded = 0;
        // rate
        const float Shape_Wing_BlendRate = 400f;

        /// <summary>
        /// The transform that animation and mounting are rooted at. It is the same object for every
        /// body type.
        /// </summary>
        public Transform BirbRoot
        {
            get
            {
                return animationRoot;
            }
        }

        /// <summary>
        /// Picks the rig's mesh from curBodyType. Any value not listed falls back to the Birb mesh.
        /// </summary>
        public SkinnedMeshRenderer CurMesh
        {
            get
            {
                if (curBodyType == BirbFactory.BirbBodyType.Birb)
                    return birbMesh;
                else if (curBodyType == BirbFactory.BirbBodyType.Owl)
                    return owlMesh;
                else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
                    return hawkMesh;
                else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
                    return parrotMesh;
                else if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                    return mysteryMesh;
                return birbMesh;
            }
        }

        public Animator CurAnimator
        {
            get
            {
                if (curBodyType == BirbFactory.BirbBodyType.Birb)
                    return birbAnimator;
                else if (curBodyType == BirbFactory.BirbBodyType.Owl)
                    return owlAnimator;
                else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
                    return hawkAnimator;
                else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
                    return parrotAnimator;
                else if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                    return mysteryAnimator;
                return birbAnimator;
            }
        }

        /// <summary>
        /// Returns null for Mystery, which turns off the wing blend-shape block in Update.
        /// </summary>
        public BirdAnimState CurAnimState
        {
            get
            {
                if (curBodyType == BirbFactory.BirbBodyType.Birb)
                    return birbAnimState;
                else if (curBodyType == BirbFactory.BirbBodyType.Owl)
                    return owlAnimState;
                else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
                    return hawkAnimState;
                else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
                    return parrotAnimState;
                else if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                    return null;
                return birbAnimState;
            }
        }

        /// <summary>
        /// The colliders of the active rig, handed to clothing in ChangeClothing. Items already
        /// worn keep the colliders of the rig that was active when they were put on.
        /// </summary>
        public DynamicBoneCollider[] CurBoneColliders
        {
            get
            {
                if (curBodyType == BirbFactory.BirbBodyType.Birb)
                    return birbBoneColliders;
                else if (curBodyType == BirbFactory.BirbBodyType.Owl)
                    return owlBoneColliders;
                else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
                    return hawkBoneColliders;
                else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
                    return parrotBoneColliders;
                else if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                    return mysteryBoneColliders;
                return birbBoneColliders;
            }
        }

        /// <summary>
        /// For the player's bird, or any bird with wearPlayerClothes, reads the saved key
        /// "clothing_slots__Species", built from the header plus the enum name. Every other bird
        /// gets the serialized default.
        /// </summary>
        public string DefaultSkin
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + SpeciesSlots.Species.ToString());
                else
                    return defaultSkin;
            }
        }

        /// <summary>
        /// Checks names only and ignores whether a crest object is spawned. The override wins, then
        /// the skin's factory crest, and it is true when either is non-empty.
        /// </summary>
        public bool HasCrest {
            get {
                string accessoryName = crestOverrideName;
                if (string.IsNullOrEmpty(accessoryName))
                    accessoryName = BirbFactory.GetCrestNameForSkin (skinName);
                return !string.IsNullOrEmpty (accessoryName);
            }
        }

        /// <summary>
        /// Same player/NPC split as DefaultSkin. For the player it reads the key
        /// "clothing_slots__Hat".
        /// </summary>
        public string DefaultHat
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + ClothingSlots.Hat.ToString());
                else
                    return defaultHat;
            }
        }

        /// <summary>
        /// Player key "clothing_slots__Glasses", otherwise the serialized field.
        /// </summary>
        public string DefaultGlasses
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + ClothingSlots.Glasses.ToString());
                else
                    return defaultGlasses;
            }
        }

        /// <summary>
        /// Player key "clothing_slots__Neck", otherwise the serialized field.
        /// </summary>
        public string DefaultNeck
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + ClothingSlots.Neck.ToString());
                else
                    return defaultNeck;
            }
        }

        /// <summary>
        /// Player key "clothing_slots__Belt", otherwise the serialized field.
        /// </summary>
        public string DefaultBelt
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + ClothingSlots.Belt.ToString());
                else
                    return defaultBelt;
            }
        }

        /// <summary>
        /// Player key "clothing_slots__Back", otherwise the serialized field.
        /// </summary>
        public string DefaultBack
        {
            get
            {
                if (wearPlayerClothes || (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this))
                    return PersistenceManager.LoadString(defaultSlotsHeader + ClothingSlots.Back.ToString());
                else
                    return defaultBack;
            }
        }

        public BirbFactory.BirbBodyType CurBodyType
        {
            get
            {
                return curBodyType;
            }
        }

        /// <summary>
        /// Maps a wing shape to the active rig's blend shape index. Any shape other than Folded is
        /// treated as VeryFolded. Mystery and unlisted body types return 0.
        /// </summary>
        public int GetCurBlendShapeIndex(BlendShapes shape)
        {
            if (curBodyType == BirbFactory.BirbBodyType.Birb)
            {
                if (shape == BlendShapes.Folded)
                    return Shape_Birb_Folded;
                else
                    return Shape_Birb_VeryFolded;
            }
            else if (curBodyType == BirbFactory.BirbBodyType.Owl)
            {
                if (shape == BlendShapes.Folded)
                    return Shape_Owl_Folded;
                else
                    return Shape_Owl_VeryFolded;
            }
            else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
            {
                if (shape == BlendShapes.Folded)
                    return Shape_Hawk_Folded;
                else
                    return Shape_Hawk_VeryFolded;
            }
            else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
            {
                if (shape == BlendShapes.Folded)
                    return Shape_Parrot_Folded;
                else
                    return Shape_Parrot_VeryFolded;
            }
            return 0;
        }

        /// <summary>
        /// The two wing poses that Update blends between. Extended has no shape of its own and
        /// means both weights go to 0.
        /// </summary>
        public enum BlendShapes {
            Folded,
            VeryFolded
        };

        /// <summary>
        /// The first eight values are real slots. NumSlots is their count and sizes the arrays.
        /// Special_Case lies past it, so StripClothing ignores it and ChangeClothing refuses and
        /// despawns any item reporting it.
        /// </summary>
        public enum ClothingSlots {
            Hat,
            Glasses,
            Neck,
            Belt,
            Foot_L,
            Foot_R,
            Back,
            InBeak,
            NumSlots,
            Special_Case
        }

        /// <summary>
        /// Only Species is used here, as the suffix of the saved skin key.
        /// </summary>
        public enum SpeciesSlots
        {
            Species, Beak, Crest, NumSlots
        }


        // Clothing transform overrides //
        static Vector3 owlScaleNeck = new Vector3(1.05f, 1f, 1.1f);
        /// <summary>
        /// Transform offsets that ChangeClothing passes to MountToBirbAdjusted. Owl and hawk use
        /// identical values, scaling neck and belt wider and nudging glasses and in-beak items.
        /// </summary>
        static Vector3 owlScaleBelt = new Vector3(1.05f, 1f, 1.3f);

        static Vector3 owlPosGlasses = new Vector3(-0.0001f, -0.029f, 0.0324f);
        static Vector3 owlPosInBeak = new Vector3(0.05f, -0.11f, 0f);
        static Vector3 owlRotInBeak = new Vector3(0f, 0f, 40f);

        static Vector3 hawkScaleNeck = new Vector3(1.05f, 1f, 1.1f);
        static Vector3 hawkScaleBelt = new Vector3(1.05f, 1f, 1.3f);

        static Vector3 hawkPosGlasses = new Vector3(-0.0001f, -0.029f, 0.0324f);
        static Vector3 hawkPosInBeak = new Vector3(0.05f, -0.11f, 0f);
        static Vector3 hawkRotInBeak = new Vector3(0f, 0f, 40f);

        /// <summary>
        /// Used only on Birb and Parrot bodies, chosen by beak name rather than body type. The
        /// in-beak item is rotated 20 degrees about Z.
        /// </summary>
        static Vector3 parrotPosGlasses = new Vector3(0f, 0.0226f, 0.0268f);
        static Vector3 parrotPosInBeak = new Vector3(0.03f, -0.03f, 0f);
        static Vector3 parrotRotInBeak = new Vector3(0f, 0f, 20f);

        static Vector3 cockatielPosGlasses = new Vector3(0f, 0.0226f, 0.0268f);
        static Vector3 cockatielPosInBeak = new Vector3(0.03f, -0.07f, 0f);
        static Vector3 cockatielRotInBeak = new Vector3(0f, 0f, 35f);

        static Vector3 kookaburraPosInBeak = new Vector3(0f, -0.02f, 0f);
        static Vector3 kookaburraRotInBeak = new Vector3(0f, 0f, 15f);


        // mood/reaction setting //
        bool moodOrReactionSetInMission;

        #region beak sound effects
        /// <summary>
        /// Sound group names passed to SoundManager. PlayBeakSound maps each BeakSounds value to
        /// one of them.
        /// </summary>
        const string sound_screm = "screm";
        const string sound_happybird = "happy bird";
        const string sound_angrybird = "angry bird";

        /// <summary>
        /// NumMoods only counts the values. PlayBeakSound plays nothing for it.
        /// </summary>
        public enum BeakSounds {
            screm,
            happybird,
            angrybird,
            NumMoods
        }


        #endregion

        #region Crest Shape Config
        /// <summary>
        /// Crest blend shape indexes. The MinorFlare weight is stored inverted, so 100 on the mesh
        /// means no skull flare and Update works with 100 minus it.
        /// </summary>
        const int Shape_Crest_MinorFlare = 0;
        const int Shape_Crest_MajorFlare = 1;

        /// <summary>
        /// Units per second on a 0–100 weight: 400 goes end to end in 0.25 s, while 50 takes 2 s.
        /// </summary>
        const float Shape_Crest_BlendUpRate = 400f;
        const float Shape_Crest_BlendDownRate = 50f;
        #endregion

        #region animation parameter names
        /// <summary>
        /// Animator parameter names. Each one is written through SetAnimBool/SetAnimFloat, which
        /// records the parameter's prior value for ChangeSkin to replay.
        /// </summary>
        const string Idle_Offset = "idle_offset";
        const string Reaction_Surprised = "reaction_surprised";
        const string Reaction_Bounce_Dance = "reaction_bounce_dance";
        const string Reaction_Fast = "reaction_fast";
        const string Reaction_Faster = "reaction_faster";
        const string Reaction_Fastest = "reaction_fastest";
        const string Reaction_Up_Bounce = "reaction_up_bounce";
        const string Reaction_Chatter1 = "reaction_chatter1";
        const string Reaction_Chatter2 = "reaction_chatter2";
        const string Reaction_Chatter3 = "reaction_chatter3";
        const string Reaction_Chatter4 = "reaction_chatter4";
        const string Moodspace_X = "moodspace_x";
        const string Moodspace_Y = "moodspace_y";
        #endregion
        #region moodspace positions

        // moodspace positions:
        Vector2 Moodpsace_Idle = new Vector2 (0f, 0f);
        /// <summary>
        /// Points in the 2D moodspace blend tree, written to moodspace_x/y each frame. Idle sits at
        /// the origin, and bounce_dance and up_bounce share a point.
        /// </summary>
        Vector2 Moodpsace_Surprised = new Vector2 (0.1f, 0f);
        Vector2 Moodpsace_Bounce_Dance = new Vector2 (0.1f, 0.1f);
        Vector2 Moodpsace_Up_Bounce = new Vector2 (0.1f, 0.1f);
        Vector2 Moodpsace_Fast = new Vector2 (-0.1f, -0.1f);
        Vector2 Moodpsace_Faster = new Vector2 (-0.1f, 0f);
        Vector2 Moodpsace_Fastest = new Vector2 (-0.1f, 0.1f);

        #endregion

        #region mood/reaction versions
        /// <summary>
        /// Names must match mood strings exactly, because SetCurMood parses them with
        /// Enum.TryParse. Update round-trips the speed moods through ToString.
        /// </summary>
        public enum Moods {
            idle,
            surprised,
            fast,
            faster,
            fastest,
            bounce_dance,
            up_bounce,
            NumMoods
        };

        /// <summary>
        /// Most reactions share a name with a mood, so a SetCurMood string can also fire the
        /// reaction. The chatter reactions exist only here.
        /// </summary>
        public enum Reactions {
            none, surprised, bounce_dance, fast, faster, fastest, up_bounce, 
            chatter1, chatter2, chatter3, chatter4,
            NumReactions
        };

        #endregion

        /// <summary>
        /// Persists across frames. Update may overwrite it with the speed mood, and resets it to
        /// idle once a mission ends.
        /// </summary>
        Moods curMood;
        /// <summary>
        /// Lives for one frame: Update turns it into an animator bool and then sets it back to
        /// none.
        /// </summary>
        Reactions curReaction;

        #region speed moods
        /// <summary>
        /// Speed thresholds with one unit of hysteresis. Moving up needs 10.3 / 12.5 / 14.5.
        /// Falling back happens below 9.3 (idle), 11.5 (faster to fast) and 13.5 (fastest to
        /// faster).
        /// </summary>
        const float MoodSpeed_Fast = 10.3f;
        const float MoodSpeed_Faster = 12.5f;
        const float MoodSpeed_Fastest = 14.5f;

        /// <summary>
        /// Kept between frames so the hysteresis in Update knows which band the bird was in.
        /// </summary>
        Moods curSpeedMood;
        #endregion

        #region mood/reaction functions

        public Moods CurMood {
            get {
                return curMood;
            }
        }

        public Reactions CurReaction {
            get {
                return curReaction;
            }
        }

        /// <summary>
        /// Empty input sets idle and returns at once, leaving the reaction and the mission flag
        /// untouched. The same mood returns early, so a repeated call does not refire its reaction.
        /// An unknown name becomes idle and is logged. The same string is also parsed as a
        /// reaction: "surprised" sets both mood and reaction, while "chatter1" gives idle plus a
        /// log and the chatter1 reaction.
        /// </summary>
        public void SetCurMood(string newMood, bool skipReaction = false) {
            if (string.IsNullOrEmpty(newMood)) {
                curMood = Moods.idle;
                return;
            }

            if (curMood.ToString() == newMood)
                return;

            if (!Enum.TryParse(newMood, out curMood)) {
                curMood = Moods.idle;
                Debug.Log("Mood for '" + gameObject.name + "' set to an invalid mood string, defaulting to idle.");
            }

            // Update passes skipReaction for speed moods so the fast, faster and fastest reactions
            // are not fired every time the band changes.
            if (skipReaction || !Enum.TryParse(newMood, out curReaction)) {
                curReaction = Reactions.none;
            }

            // Tells Update to put mood and reaction back to neutral once the mission ends.
            if (MissionManager.MissionActive)
                moodOrReactionSetInMission = true;
        }

        /// <summary>
        /// Unlike SetCurMood, it always writes and never returns early. Update consumes the
        /// reaction on the next frame.
        /// </summary>
        public void SetCurReaction(string newReaction) {
            if (string.IsNullOrEmpty(newReaction)) {
                curReaction = Reactions.none;
                return;
            }

            if (!Enum.TryParse(newReaction, out curReaction)) {
                curReaction = Reactions.none;
                Debug.Log("Reaction for '" + gameObject.name + "' set to an invalid reaction string, defaulting to none.");
            }

            if (MissionManager.MissionActive)
                moodOrReactionSetInMission = true;
        }
        #endregion

        /// <summary>
        /// Allocates the slot arrays that all clothing methods index. Keeping controller state on
        /// disable matters because ChangeSkin deactivates the unused rigs and later reactivates
        /// them.
        /// </summary>
        private void Awake()
        {
            clothingNames = new string[(int)ClothingSlots.NumSlots];
            curClothing = new BirbClothing[(int)ClothingSlots.NumSlots];

            if (birbAnimator != null)
            {
                birbAnimator.keepAnimatorControllerStateOnDisable = true;
            }
            if (owlAnimator != null)
            {
                owlAnimator.keepAnimatorControllerStateOnDisable = true;
            }
            if (hawkAnimator != null)
            {
                hawkAnimator.keepAnimatorControllerStateOnDisable = true;
            }
            if (parrotAnimator != null)
            {
                parrotAnimator.keepAnimatorControllerStateOnDisable = true;
            }
            if (mysteryAnimator != null)
            {
                mysteryAnimator.keepAnimatorControllerStateOnDisable = true;
            }
        }

        /// <summary>
        /// The overrides must be copied before default clothing is applied, because ChangeSkin
        /// calls ChangeBeak/ChangeCrest with these stored names. The random idle offset of 0–0.2
        /// keeps birds from idling in sync.
        /// </summary>
        void Start()
        {
            // copy defaults to proper vars:
            beakOverrideName = defaultBeakOverride;
            crestOverrideName = defaultCrestOverride;

            // apply default clothing:
            ChangeIntoDefaultClothing();

            // offset animation by random amount:
            SetAnimFloat(Idle_Offset, UnityEngine.Random.Range(0f, 0.2f));
        }

        /// <summary>
        /// Falling at this vertical speed (−5) or faster fully inverts clothing bone gravity and
        /// force; slower falls blend partway.
        /// </summary>
        const float FallSpeedToDisableClothingGravity = -5f;
        const string BeakNoiseParam = "beak_noise";

        /// <summary>
        /// Runs the per-frame passes in order: hat hiding, crest visibility, wing shapes, speed
        /// mood, beak noise, mission reset, reaction and mood parameters, crest flare, clothing
        /// gravity, then mission clothing.
        /// </summary>
        private void Update()
        {
            SkinnedMeshRenderer m_mesh = CurMesh;

            BirdAnimState m_bState = CurAnimState;
            Vector2 curMoodspace;

            // StripClothing also erases the slot name, so the name is saved and put back. The
            // restore branch passes evenIfAlreadyWorn because the stored name would otherwise
            // match and be skipped.
            if (hideHat && curClothing [(int)ClothingSlots.Hat] != null) {
                string curHatName = clothingNames [(int)ClothingSlots.Hat];
                StripClothing (ClothingSlots.Hat);
                clothingNames [(int)ClothingSlots.Hat] = curHatName;
            } else if (!hideHat && curClothing [(int)ClothingSlots.Hat] == null && !string.IsNullOrEmpty (clothingNames [(int)ClothingSlots.Hat])) {
                ChangeClothing (clothingNames [(int)ClothingSlots.Hat], true);
            }

            // The crest shows when it is thin fluff, when no hat is worn, or when the hat lets
            // fluff through, and hides otherwise. It toggles only on a change.
            if (curCrest != null) {
                if (curCrest.IsThinFluff || curClothing [(int)ClothingSlots.Hat] == null || curClothing [(int)ClothingSlots.Hat].AllowFluffThrough) {
                    if (!curCrest.gameObject.activeSelf) {
                        curCrest.gameObject.SetActive (true);
                    }
                } else {
                    if (curCrest.gameObject.activeSelf) {
                        curCrest.gameObject.SetActive (false);
                    }
                }
            }

            // Blends the wing shapes toward the anim state's fold pose. At deltaTime 0.01 a weight
            // moves 4 units per frame. Raising one shape clamps the other to at most 100 minus it,
            // so the two never add up past 100.
            if (m_bState != null)
            {
                int M_shapeIndexFolded = GetCurBlendShapeIndex(BlendShapes.Folded);
                int M_shapeIndexVeryFolded = GetCurBlendShapeIndex(BlendShapes.VeryFolded);
                float curFoldedBlendShapeWeight = m_mesh.GetBlendShapeWeight(M_shapeIndexFolded);
                float curVeryFoldedBlendShapeWeight = m_mesh.GetBlendShapeWeight(M_shapeIndexVeryFolded);

                if (m_bState.wingFoldState == WingFoldState.WingFoldStates.Folded)
                {
                    if (curFoldedBlendShapeWeight < 100f)
                    { // bring it up
                        curFoldedBlendShapeWeight = Mathf.Min(curFoldedBlendShapeWeight + (Time.deltaTime * Shape_Wing_BlendRate), 100f);
                        m_mesh.SetBlendShapeWeight(M_shapeIndexFolded, curFoldedBlendShapeWeight);
                        if (curVeryFoldedBlendShapeWeight > (100f - curFoldedBlendShapeWeight))
                        {
                            m_mesh.SetBlendShapeWeight(M_shapeIndexVeryFolded, 100f - curFoldedBlendShapeWeight);
                        }
                    }
                }
                else if (m_bState.wingFoldState == WingFoldState.WingFoldStates.VeryFolded)
                {
                    if (curVeryFoldedBlendShapeWeight < 100f)
                    { // bring it up
                        curVeryFoldedBlendShapeWeight = Mathf.Min(curVeryFoldedBlendShapeWeight + (Time.deltaTime * Shape_Wing_BlendRate), 100f);
                        m_mesh.SetBlendShapeWeight(M_shapeIndexVeryFolded, curVeryFoldedBlendShapeWeight);
                        if (curFoldedBlendShapeWeight > (100f - curVeryFoldedBlendShapeWeight))
                        {
                            m_mesh.SetBlendShapeWeight(M_shapeIndexFolded, 100f - curVeryFoldedBlendShapeWeight);
                        }
                    }
                }
                else if (m_bState.wingFoldState == WingFoldState.WingFoldStates.Extended)
                {
                    if (curFoldedBlendShapeWeight > 0f || curVeryFoldedBlendShapeWeight > 0f)
                    {
                        // Brings both weights down toward 0. The target is the larger weight minus
                        // one step, and only weights above the target are lowered. With folded 10
                        // and very-folded 50 at step 4, only very-folded drops, to 46. Once the
                        // two are equal they fall together.
                        float minimumCurBlendshape = 0f;
                        if (curFoldedBlendShapeWeight > minimumCurBlendshape)
                        {
                            minimumCurBlendshape = Mathf.Max(curFoldedBlendShapeWeight - (Time.deltaTime * Shape_Wing_BlendRate), 0f);
                        }
                        if (curVeryFoldedBlendShapeWeight > minimumCurBlendshape)
                        {
                            minimumCurBlendshape = Mathf.Max(curVeryFoldedBlendShapeWeight - (Time.deltaTime * Shape_Wing_BlendRate), 0f);
                        }

                        if (curFoldedBlendShapeWeight > minimumCurBlendshape)
                        {
                            m_mesh.SetBlendShapeWeight(M_shapeIndexFolded, minimumCurBlendshape);
                        }
                        if (curVeryFoldedBlendShapeWeight > minimumCurBlendshape)
                        {
                            m_mesh.SetBlendShapeWeight(M_shapeIndexVeryFolded, minimumCurBlendshape);
                        }

                    }
                }
            }

            // Skipped during mission cutscenes or when there is no skater. Being airborne, on a
            // ramp or on vert resets to idle. The sequential ifs can climb several bands in one
            // frame: at speed 15 from idle it goes fast, faster, fastest. Between 9.3 and 10.3 the
            // current band holds.
            if (ourSkater != null && !MissionManager.MissionCutsceneActive) {

                if (ourSkater.OurSkateboard.IsOnAir || ourSkater.OurSkateboard.Movement.IsInRamp || ourSkater.OurSkateboard.Movement.IsInVert) {
                    curSpeedMood = Moods.idle;
                } else if (ourSkater.OurSkateboard.Speed >= MoodSpeed_Fast) {
                    if (curSpeedMood == Moods.idle) {
                        curSpeedMood = Moods.fast;
                    }

                    if (curSpeedMood == Moods.fast && ourSkater.OurSkateboard.Speed >= MoodSpeed_Faster) {
                        curSpeedMood = Moods.faster;
                    }

                    if (curSpeedMood == Moods.faster) {
                        if (ourSkater.OurSkateboard.Speed >= MoodSpeed_Fastest) {
                            curSpeedMood = Moods.fastest;
                        } else if (ourSkater.OurSkateboard.Speed < MoodSpeed_Faster - 1f) {
                            curSpeedMood = Moods.fast;
                        }
                    }

                    if (curSpeedMood == Moods.fastest) {
                        if (ourSkater.OurSkateboard.Speed < MoodSpeed_Faster + 1f) {
                            curSpeedMood = Moods.faster;
                        }
                    }
                } else if (ourSkater.OurSkateboard.Speed < MoodSpeed_Fast - 1f) {
                    curSpeedMood = Moods.idle;
                }

                // Whenever this block runs, the speed mood replaces any mood set from elsewhere.
                // skipReaction keeps it from firing reactions.
                SetCurMood(curSpeedMood.ToString(), true);
            }
                
            // True while any BirdVoice sound is playing on the PC emitter. The crest pass below
            // reads this bool back to drive the skull flare.
            SetAnimBool(BeakNoiseParam, SoundManager.IsSoundCategoryPlaying(SoundManager.SoundCategories.BirdVoice, SoundManager.SoundEmitters.PC));

            // Clears what missions set, once, at the first frame after the mission ends.
            if (moodOrReactionSetInMission && !MissionManager.MissionActive) {
                curMood = Moods.idle;
                curReaction = Reactions.none;
                moodOrReactionSetInMission = false;
            }

            // un-set all possible reaction params
            SetAnimBool(Reaction_Surprised, false);
            SetAnimBool(Reaction_Bounce_Dance, false);
            SetAnimBool(Reaction_Fast, false);
            SetAnimBool(Reaction_Faster, false);
            SetAnimBool(Reaction_Fastest, false);
            SetAnimBool(Reaction_Up_Bounce, false);

            SetAnimBool(Reaction_Chatter1, false);
            SetAnimBool(Reaction_Chatter2, false);
            SetAnimBool(Reaction_Chatter3, false);
            SetAnimBool(Reaction_Chatter4, false);

            // set animation param accordingly
            switch (curReaction) {
            case Reactions.surprised:
                SetAnimBool(Reaction_Surprised, true);
                break;
            case Reactions.bounce_dance:
                SetAnimBool(Reaction_Bounce_Dance, true);
                break;
            case Reactions.fast:
                SetAnimBool(Reaction_Fast, true);
                break;
            case Reactions.faster:
                SetAnimBool(Reaction_Faster, true);
                break;
            case Reactions.fastest:
                SetAnimBool(Reaction_Fastest, true);
                break;
            case Reactions.up_bounce:
                SetAnimBool(Reaction_Up_Bounce, true);
                break;
            case Reactions.chatter1:
                SetAnimBool(Reaction_Chatter1, true);
                break;
            case Reactions.chatter2:
                SetAnimBool(Reaction_Chatter2, true);
                break;
            case Reactions.chatter3:
                SetAnimBool(Reaction_Chatter3, true);
                break;
            case Reactions.chatter4:
                SetAnimBool(Reaction_Chatter4, true);
                break;
            }

            // prepare curMoodspace for positioning in the moodspace blendtree
            curMoodspace = Moodpsace_Idle;
            // Moods with no case here, such as idle, stay at the origin.
            switch (curMood) {
            case Moods.surprised:
                curMoodspace = Moodpsace_Surprised;
                break;
            case Moods.bounce_dance:
                curMoodspace = Moodpsace_Bounce_Dance;
                break;
            case Moods.fast:
                curMoodspace = Moodpsace_Fast;
                break;
            case Moods.faster:
                curMoodspace = Moodpsace_Faster;
                break;
            case Moods.fastest:
                curMoodspace = Moodpsace_Fastest;
                break;
            case Moods.up_bounce:
                curMoodspace = Moodpsace_Up_Bounce;
                break;
            }

            // set position in blendtree
            SetAnimFloat(Moodspace_X, curMoodspace.x);
            SetAnimFloat(Moodspace_Y, curMoodspace.y);

            // unset all reactions
            curReaction = Reactions.none;

            #region crest
            // if we can't do this stuff, don't bother:
            if (curCrest != null) {
                // Flare blending runs only while the crest is visible. A hidden crest keeps its
                // last weights until it shows again.
                if (curCrest.gameObject.activeInHierarchy) {

                    // Current weights are read from the first crest mesh only; the result is
                    // written to all of them.
                    if (curCrestMeshes != null && curCrestMeshes.Length > 0 && crestHasBlendShapes) {
                        // get wanted weights for SKULL flare and EYE flare:
                        float curCrestSkullWeight = 100f - curCrestMeshes [0].GetBlendShapeWeight (Shape_Crest_MinorFlare);
                        float curCrestEyeFlareWeight = curCrestMeshes [0].GetBlendShapeWeight (Shape_Crest_MajorFlare);

                        // get wanting/misc things from birb animator:
                        bool wantSkullFlare = GetAnimBool (BeakNoiseParam);
                        bool wantEyeFlare = false;
                        // if we have cool threads, hide (having a weird up-skull crest clip through thick fluff clothes just looks stupid)
                        if (curClothing [(int)ClothingSlots.Hat] != null && !curClothing [(int)ClothingSlots.Hat].AllowFluffThrough) {
                            wantSkullFlare = false;
                        }
                        // if we're crashed, use eye flare:
                        if (ourSkater != null && ourSkater.IsCrashed) {
                            // A crashed skater forces the eye flare, which also drives the skull
                            // flare up at the fast rate.
                            wantEyeFlare = true;
                        }

                        // Set only when a weight actually moves, so a crest at rest makes no
                        // SetBlendShapeWeight calls.
                        bool isDirty = false;

                        // blend skull going up/down:
                        if (wantSkullFlare || wantEyeFlare) { // fast up
                            if (curCrestSkullWeight < 100f) {
                                curCrestSkullWeight = Mathf.Min (curCrestSkullWeight + (Time.deltaTime * Shape_Crest_BlendUpRate), 100f);
                                isDirty = true;
                            }
                        } else { // slow down
                            if (curCrestSkullWeight > 0f) {
                                float blendDownRate = Shape_Crest_BlendDownRate;
                                if (wantEyeFlare) {
                                    blendDownRate = Shape_Crest_BlendUpRate;
                                }
                                curCrestSkullWeight = Mathf.Max (curCrestSkullWeight - (Time.deltaTime * blendDownRate), 0f);
                                isDirty = true;
                            }
                        }

                        // blend eyes going up/down:
                        if (wantEyeFlare) { // fast up
                            if (curCrestEyeFlareWeight < 100f) {
                                curCrestEyeFlareWeight = Mathf.Min (curCrestEyeFlareWeight + (Time.deltaTime * Shape_Crest_BlendUpRate), 100f);
                                isDirty = true;
                            }
                        } else { // slow down
                            if (curCrestEyeFlareWeight > 0) {
                                curCrestEyeFlareWeight = Mathf.Max (curCrestEyeFlareWeight - (Time.deltaTime * Shape_Crest_BlendDownRate), 0f);
                                isDirty = true;
                            }
                        }

                        // apply new weights to crest meshes:
                        if (isDirty) {
                            // Writes the skull weight back inverted to match the mesh's storage.
                            for (int i = 0; i < curCrestMeshes.Length; i++) {
                                curCrestMeshes [i].SetBlendShapeWeight (Shape_Crest_MinorFlare, 100f - curCrestSkullWeight);
                                curCrestMeshes [i].SetBlendShapeWeight (Shape_Crest_MajorFlare, curCrestEyeFlareWeight);
                            }
                        }
                    }
                }
            }
            #endregion

            #region clothing gravity adjustment to mountain fall speed
            // Bends each worn item's dynamic-bone gravity and force on Y while falling, so
            // clothing does not hang the wrong way during long drops.
            if (ourSkater != null && ourSkater.OurSkateboard != null) {
                float velYGravInfluence = 0f;

                // if we're falling, influence all our clothing bones' 'm_Gravity.y' to the opposite direction as our gravity:
                if (ourSkater.OurSkateboard.Velocity.y < 0f) { // we're moving DOWN

                    // Example: a vertical velocity of −2.5 gives 0.5, putting gravity halfway
                    // between its base value and its negation, which is zero. −10 clamps to 1 and
                    // fully inverts it. Rising or level motion leaves it at 0.
                    velYGravInfluence = Mathf.Clamp (ourSkater.OurSkateboard.Velocity.y / FallSpeedToDisableClothingGravity, 0f, 1f);
                    // Tiny influences snap to exactly 0, so the bones get their unmodified base
                    // values.
                    if (MathHelper.IsNearZero (velYGravInfluence)) {
                        velYGravInfluence = 0f;
                    }
                }

                // Recomputed every frame from the stored base values, so there is no drift as the
                // influence changes.
                for (int i = 0; i < (int)ClothingSlots.NumSlots; i++) {
                    if (curClothing [i] != null && curClothing [i].OurBone != null) {
                        curClothing [i].OurBone.m_Gravity.y = Mathf.Lerp (curClothing [i].BaseBoneGravity.y, -curClothing [i].BaseBoneGravity.y, velYGravInfluence);
                        curClothing [i].OurBone.m_Force.y = Mathf.Lerp (curClothing [i].BaseBoneForce.y, -curClothing [i].BaseBoneForce.y, velYGravInfluence);
                    }
                }
            }
            #endregion

            #region mission clothing handling
            // Only for the player's bird: its skater must be the rider of the player skateboard.
            if (ImportantStuff.PlayerSkateboard != null && ourSkater == ImportantStuff.PlayerSkateboard.Rider) { // only do this for the player

                if (MissionManager.MissionActive) {
                    string goalClothing = MissionManager.GetCurMissionGoalClothing ();
                    // Acts only when the goal list changes. Going from one list to another first
                    // strips everything and restores defaults, so items from the previous goal are
                    // removed.
                    if (goalClothing != curMissionClothing) {
                        if (!string.IsNullOrEmpty(curMissionClothing)) {
                            StripAllClothing();
                            ChangeIntoDefaultClothing();
                        }

                        if (!string.IsNullOrEmpty(goalClothing)) {
                            // Each comma-separated name is worn in turn. A later name in the same
                            // slot replaces an earlier one.
                            string[] clothingToAdd = goalClothing.Split (',');
                            for (int i = 0; i < clothingToAdd.Length; i++) {
                                ChangeClothing (clothingToAdd [i], false);
                            }
                        }
                        curMissionClothing = goalClothing;
                    }
                } else if (!string.IsNullOrEmpty (curMissionClothing)) {
                    // Runs once after the mission ends: defaults are put back and the stored list
                    // is cleared so this does not repeat.
                    StripAllClothing();
                    ChangeIntoDefaultClothing();
                    curMissionClothing = null;
                }
            }
            #endregion
        }

        /// <summary>
        /// Called with the SpawnPool when this object is despawned. It returns clothing, beak and
        /// crest to the factory so a reused instance starts bare.
        /// </summary>
        void OnDespawned(SpawnPool ourSpawnPool) {
            StripAllClothing();
            RemoveBeak();
            RemoveCrest();
        }

        /// <summary>
        /// The first write for a name stores the animator's value from before the write, which
        /// ChangeSkin later restores. The animator is looked up again per call and follows the body
        /// type.
        /// </summary>
        public void SetAnimFloat(string valName, float val)
        {
            if (!animFloatDefaults.ContainsKey(valName))
            {
                animFloatDefaults.Add(valName, CurAnimator.GetFloat(valName));
            }
            CurAnimator.SetFloat(valName, val);
        }
        /// <summary>
        /// Same default capture as SetAnimFloat, but for bool parameters.
        /// </summary>
        public void SetAnimBool(string valName, bool val)
        {
            if (!animBoolDefaults.ContainsKey(valName))
            {
                animBoolDefaults.Add(valName, CurAnimator.GetBool(valName));
            }
            CurAnimator.SetBool(valName, val);
        }
        /// <summary>
        /// Reads from the current rig's animator only. Values on inactive rigs are not consulted.
        /// </summary>
        public float GetAnimFloat(string valName)
        {
            return CurAnimator.GetFloat(valName);
        }
        public bool GetAnimBool(string valName)
        {
            return CurAnimator.GetBool(valName);
        }

        /// <summary>
        /// Clothing is stripped before the rig switch because it is mounted on the old rig and
        /// holds its bone colliders. An empty skin name keeps the body type and materials but still
        /// respawns the beak and crest and re-wears the clothing.
        /// </summary>
        public void ChangeSkin(string newSkinName)
        {
            // A snapshot is taken only when at least one slot has a name. StripAllClothing erases
            // the names, so this copy is what gets re-worn afterwards.
            string[] curClothingNames = null;
            for (int i = 0; i < (int)ClothingSlots.NumSlots; i++) {
                if (!string.IsNullOrEmpty (clothingNames [i])) {
                    curClothingNames = new string[(int)ClothingSlots.NumSlots];
                    clothingNames.CopyTo (curClothingNames, 0);
                    StripAllClothing();
                    break;
                }
            }

            skinName = newSkinName;

            if (!string.IsNullOrEmpty(skinName))
            {
                // update our body type var:
                curBodyType = BirbFactory.GetBodyTypeForSkin(skinName);

                // config active stuff to proper vars:
                if (curBodyType == BirbFactory.BirbBodyType.Birb)
                {
                    // Exactly the matching rig's GameObject is left active. The others keep their
                    // controller state because of the Awake setting.
                    if (birbAnimator != null)
                    {
                        birbAnimator.gameObject.SetActive(true);
                    }
                    if (owlAnimator != null)
                    {
                        owlAnimator.gameObject.SetActive(false);
                    }
                    if (hawkAnimator != null)
                    {
                        hawkAnimator.gameObject.SetActive(false);
                    }
                    if (parrotAnimator != null)
                    {
                        parrotAnimator.gameObject.SetActive(false);
                    }
                    if (mysteryAnimator != null)
                    {
                        mysteryAnimator.gameObject.SetActive(false);
                    }

                    curSkinMatIndex = SkinMatIndex_Birb;
                    curBeakFeetsMatIndex = BeakFeetsMatIndex_Birb;
                    curEyesMatIndex = EyesMatIndex_Birb;
                    curNailsMatIndex = NailsMatIndex_Birb;
                }
                else if (curBodyType == BirbFactory.BirbBodyType.Owl)
                {
                    if (birbAnimator != null)
                    {
                        birbAnimator.gameObject.SetActive(false);
                    }
                    if (owlAnimator != null)
                    {
                        owlAnimator.gameObject.SetActive(true);
                    }
                    if (hawkAnimator != null)
                    {
                        hawkAnimator.gameObject.SetActive(false);
                    }
                    if (parrotAnimator != null)
                    {
                        parrotAnimator.gameObject.SetActive(false);
                    }
                    if (mysteryAnimator != null)
                    {
                        mysteryAnimator.gameObject.SetActive(false);
                    }

                    curSkinMatIndex = SkinMatIndex_Owl;
                    curBeakFeetsMatIndex = BeakFeetsMatIndex_Owl;
                    curEyesMatIndex = EyesMatIndex_Owl;
                    curNailsMatIndex = NailsMatIndex_Owl;
                }
                else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
                {
                    if (birbAnimator != null)
                    {
                        birbAnimator.gameObject.SetActive(false);
                    }
                    if (owlAnimator != null)
                    {
                        owlAnimator.gameObject.SetActive(false);
                    }
                    if (hawkAnimator != null)
                    {
                        hawkAnimator.gameObject.SetActive(true);
                    }
                    if (parrotAnimator != null)
                    {
                        parrotAnimator.gameObject.SetActive(false);
                    }
                    if (mysteryAnimator != null)
                    {
                        mysteryAnimator.gameObject.SetActive(false);
                    }

                    curSkinMatIndex = SkinMatIndex_Hawk;
                    curBeakFeetsMatIndex = BeakFeetsMatIndex_Hawk;
                    curEyesMatIndex = EyesMatIndex_Hawk;
                    curNailsMatIndex = NailsMatIndex_Hawk;
                }
                else if (curBodyType == BirbFactory.BirbBodyType.Parrot)
                {
                    if (birbAnimator != null)
                    {
                        birbAnimator.gameObject.SetActive(false);
                    }
                    if (owlAnimator != null)
                    {
                        owlAnimator.gameObject.SetActive(false);
                    }
                    if (hawkAnimator != null)
                    {
                        hawkAnimator.gameObject.SetActive(false);
                    }
                    if (parrotAnimator != null)
                    {
                        parrotAnimator.gameObject.SetActive(true);
                    }
                    if (mysteryAnimator != null)
                    {
                        mysteryAnimator.gameObject.SetActive(false);
                    }

                    curSkinMatIndex = SkinMatIndex_Parrot;
                    curBeakFeetsMatIndex = BeakFeetsMatIndex_Parrot;
                    curEyesMatIndex = EyesMatIndex_Parrot;
                    curNailsMatIndex = NailsMatIndex_Parrot;
                }
                else if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                {
                    // The Mystery branch switches rigs but leaves the material indexes from the
                    // previous body type, and the material swap below is skipped for it.
                    if (birbAnimator != null)
                    {
                        birbAnimator.gameObject.SetActive(false);
                    }
                    if (owlAnimator != null)
                    {
                        owlAnimator.gameObject.SetActive(false);
                    }
                    if (hawkAnimator != null)
                    {
                        hawkAnimator.gameObject.SetActive(false);
                    }
                    if (parrotAnimator != null)
                    {
                        parrotAnimator.gameObject.SetActive(false);
                    }
                    if (mysteryAnimator != null)
                    {
                        mysteryAnimator.gameObject.SetActive(true);
                    }
                }

                // change cached colors to ones of new body type:
                if (curBodyType != BirbFactory.BirbBodyType.Mystery)
                {
                    // The two flags select the beak/feet or eye variant of the skin from
                    // BirbFactory.
                    curSkin = BirbFactory.GetSkin(skinName, false, false);
                    curBeakFeets = BirbFactory.GetSkin(skinName, true, false);
                    curEyes = BirbFactory.GetSkin(skinName, false, true);

                    // apply cached colors to proper meshes:
                    if (curSkin != null && curBeakFeets != null)
                    {

                        // The copied array has its slots filled and is assigned back, once for
                        // materials and once for sharedMaterials. The nails slot is filled only on
                        // parrot rigs. The guard checks skin and beak/feet, so eyes are assigned
                        // even when that lookup returned null.
                        Material[] curMats = CurMesh.materials;
                        curMats[curSkinMatIndex] = curSkin;
                        curMats[curBeakFeetsMatIndex] = curBeakFeets;
                        if (curNailsMatIndex >= 0)
                        {
                            curMats[curNailsMatIndex] = curBeakFeets;
                        }
                        curMats[curEyesMatIndex] = curEyes;
                        CurMesh.materials = curMats;

                        Material[] curSharedMats = CurMesh.sharedMaterials;
                        curSharedMats[curSkinMatIndex] = curSkin;
                        curSharedMats[curBeakFeetsMatIndex] = curBeakFeets;
                        if (curNailsMatIndex >= 0)
                        {
                            curSharedMats[curNailsMatIndex] = curBeakFeets;
                        }
                        curSharedMats[curEyesMatIndex] = curEyes;
                        CurMesh.sharedMaterials = curSharedMats;
                    }
                }
            }

            // change to proper beak/crest:
            ChangeBeak(beakOverrideName);
            // The crest runs after the beak and materials so that ChangeBeak, just before, could
            // copy the new rig's beak/feet material.
            ChangeCrest(crestOverrideName);

            // Re-wearing comes after the new beak exists, so beak-based offsets use the new
            // curBeak and the items take the new rig's bone colliders.
            if (curClothingNames != null) {
                for (int i = 0; i < (int)ClothingSlots.NumSlots; i++) {
                    if (!string.IsNullOrEmpty (curClothingNames [i])) {
                        ChangeClothing (curClothingNames [i], false);
                    }
                }
            }

            // reset animator states:
            foreach (KeyValuePair<string, bool> entry in animBoolDefaults)
            {
                // Puts every parameter this class ever wrote back to its recorded first value on
                // the now-active animator, including moodspace and idle offset.
                SetAnimBool(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<string, float> entry in animFloatDefaults)
            {
                SetAnimFloat(entry.Key, entry.Value);
            }

            // set current owl/hawk status:
            if (curBodyType == BirbFactory.BirbBodyType.Hawk || curBodyType == BirbFactory.BirbBodyType.Owl)
            {
                // Set after the reset loop so the replay cannot overwrite it. Hawk and owl get 1,
                // every other type 0.
                SetAnimFloat(BodyTypeParam_HawkOwl, 1f);
            } else
            {
                SetAnimFloat(BodyTypeParam_HawkOwl, 0f);
            }
        }

        /// <summary>
        /// Does nothing on Mystery bodies. Whatever is passed becomes the stored override, so
        /// passing null clears it and falls back to the skin's beak. Each half's first material is
        /// copied from the body's beak/feet slot, so the skin materials must already be applied.
        /// </summary>
        public void ChangeBeak(string optionalOverride = null)
        {
            if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                return;

            // delete current beak if there is one:
            RemoveBeak();

            // get the wanted new beak:
            curBeak = beakOverrideName = optionalOverride;
            if (string.IsNullOrEmpty(curBeak))
            {
                curBeak = BirbFactory.GetBeakNameForSkin(skinName);
            }

            // beak configuration time, but only if we've got a beak to work with:
            if (!string.IsNullOrEmpty(curBeak))
            {
                // Either half may come back null. Each one is mounted and tinted on its own.
                BirbFactory.SpawnBeak(curBeak, out curBeakTop, out curBeakBottom);

                if (curBeakTop != null)
                {
                    curBeakTop.MountToBirb(this);

                    // The renderer may sit on the beak object or on a child. The first one found
                    // is the only one recoloured.
                    MeshRenderer topRenderer = curBeakTop.GetComponent<MeshRenderer>();
                    if (topRenderer == null)
                    {
                        topRenderer = curBeakTop.GetComponentInChildren<MeshRenderer>();
                    }

                    if (topRenderer != null)
                    {
                        Material[] curMats = topRenderer.materials;
                        curMats[0] = CurMesh.materials[curBeakFeetsMatIndex];
                        topRenderer.materials = curMats;

                        Material[] curSharedMats = topRenderer.sharedMaterials;
                        curSharedMats[0] = CurMesh.sharedMaterials[curBeakFeetsMatIndex];
                        topRenderer.sharedMaterials = curSharedMats;
                    }
                }

                if (curBeakBottom != null)
                {
                    curBeakBottom.MountToBirb(this);

                    MeshRenderer botRenderer = curBeakBottom.GetComponent<MeshRenderer>();
                    if (botRenderer == null)
                    {
                        botRenderer = curBeakBottom.GetComponentInChildren<MeshRenderer>();
                    }

                    if (botRenderer != null)
                    {
                        Material[] curMats = botRenderer.materials;
                        curMats[0] = CurMesh.materials[curBeakFeetsMatIndex];
                        botRenderer.materials = curMats;

                        Material[] curSharedMats = botRenderer.sharedMaterials;
                        curSharedMats[0] = CurMesh.sharedMaterials[curBeakFeetsMatIndex];
                        botRenderer.sharedMaterials = curSharedMats;
                    }
                }
            }
        }

        /// <summary>
        /// Unmounts whichever halves exist, hands both to the factory together and clears both
        /// references. It returns at once on Mystery bodies.
        /// </summary>
        private void RemoveBeak()
        {
            if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                return;

            if (curBeakTop != null || curBeakBottom != null)
            {
                if (curBeakTop != null)
                {
                    curBeakTop.Unmount();
                }
                if (curBeakBottom != null)
                {
                    curBeakBottom.Unmount();
                }
                BirbFactory.DespawnBeak(curBeakTop, curBeakBottom);
                curBeakTop = null;
                curBeakBottom = null;
            }
        }

        /// <summary>
        /// Mirrors ChangeBeak: the argument becomes the stored override, and null falls back to the
        /// skin's crest. It also records whether the crest's meshes support the flare blend shapes.
        /// </summary>
        public void ChangeCrest(string optionalOverride = null)
        {
            if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                return;

            // delete current crest if there is one:
            RemoveCrest();

            // get the wanted new crest:
            string crestToLoad = crestOverrideName = optionalOverride;
            if (string.IsNullOrEmpty(crestToLoad))
            {
                crestToLoad = BirbFactory.GetCrestNameForSkin (skinName);
            }

            // crest configuration time, but only if we've got one to work with:
            if (!string.IsNullOrEmpty(crestToLoad))
            {
                curCrest = BirbFactory.SpawnCrest(crestToLoad);

                if (curCrest != null)
                {
                    curCrest.MountToBirb(this);

                    curCrestMeshes = curCrest.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                    // check to see if these meshes can be blendshaped like legacy crest can
                    crestHasBlendShapes = true;
                    // An empty mesh array leaves the flag true, but Update's length check still
                    // blocks the flare in that case.
                    if (curCrestMeshes != null && curCrestMeshes.Length > 0)
                    {
                        for (int i = 0; i < curCrestMeshes.Length; ++i)
                        {
                            if (curCrestMeshes[i].sharedMesh.blendShapeCount == 0)
                            {
                                crestHasBlendShapes = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unmounts and despawns the crest and clears the mesh cache and blend flag, so Update's
        /// crest passes see nothing. It returns at once on Mystery bodies.
        /// </summary>
        private void RemoveCrest()
        {
            if (curBodyType == BirbFactory.BirbBodyType.Mystery)
                return;

            if (curCrest != null)
            {
                if (curCrest != null)
                {
                    curCrest.Unmount();
                }
                BirbFactory.DespawnCrest(curCrest);
                curCrest = null;
                curCrestMeshes = null;
                crestHasBlendShapes = false;
            }
        }

        /// <summary>
        /// Clears both objects and names in every slot. Callers that want to re-wear items must
        /// copy the names first, as ChangeSkin does.
        /// </summary>
        public void StripAllClothing() {
            for (int i = 0; i < (int)ClothingSlots.NumSlots; i++) {
                StripClothing ((ClothingSlots)i);
            }
        }

        /// <summary>
        /// Strip clothing.
        /// </summary>
        /// <param name="slot">Slot.</param>
        public void StripClothing(ClothingSlots slot) {
            // Special_Case and NumSlots have no array entry, so they are ignored.
            if ((int)slot >= (int)ClothingSlots.NumSlots) {
                return;
            }
            if (curClothing [(int)slot] != null) {
                curClothing [(int)slot].Unmount ();
                BirbFactory.DespawnClothes (curClothing [(int)slot]);
            }
            curClothing [(int)slot] = null;
            clothingNames [(int)slot] = null;
        }

        /// <summary>
        /// The item is spawned before anything else because its slot comes from the item itself.
        /// Empty or single-space names are ignored. A name already in its slot is despawned and
        /// skipped unless evenIfAlreadyWorn is set. Otherwise the slot's old item is stripped and
        /// the new one is stored, given the current rig's colliders and mounted with body- or
        /// beak-based offsets.
        /// </summary>
        public void ChangeClothing(string newItemName, bool evenIfAlreadyWorn = false)
        {
            if (string.IsNullOrEmpty(newItemName) || newItemName == " ") {
                return;
            }

            // get the object we want:
            BirbClothing clothes = BirbFactory.SpawnClothes(newItemName);
            if (clothes == null)
            {
                Debug.Log("BirbDecorator '" + gameObject.name + "' can't find clothing by the name of: " + newItemName);
                return;
            }

            // fetch the type of clothing this is so we know where it wants to go:
            ClothingSlots slot = clothes.ClothingSlot;


            // vanish, potentially:
            // if we don't want to apply something we already have:
            if (!evenIfAlreadyWorn && slot < ClothingSlots.NumSlots && clothingNames[(int)slot] == newItemName) {
                BirbFactory.DespawnClothes(clothes);
                return;
            }

            // this does check to see if this is a special-case clothing (we'll just delete it).
            if (slot >= ClothingSlots.NumSlots) {
                BirbFactory.DespawnClothes (clothes);
                Debug.Log ("BirbDecorator '" + gameObject.name + "' was told to wear the invalid clothing type '" + newItemName + "' which is a special-case type that should NOT be equipped with this function. Bad form, Peter, bad form!");
                return;
            }

            // remove this clothing's counterpart, if there is one:
            StripClothing(slot);

            // set internal string arrays for saving/loading in the future:
            clothingNames [(int)slot] = newItemName;
            curClothing [(int)slot] = clothes;

            // set birb's bone colliders:
            curClothing [(int)slot].SetBoneColliders (CurBoneColliders);

            // if we have a beak or body-type based transform exception, we apply that here:
            Vector3 posOverride = Vector3.zero;
            Vector3 rotOverride = Vector3.zero;
            Vector3 scaleOverride = Vector3.one;
            // Example: an owl wearing a neck item gets scale (1.05, 1, 1.1) with no position or
            // rotation change. A Birb body with a kakapo beak gets the cockatiel glasses position.
            if (curBodyType == BirbFactory.BirbBodyType.Owl)
            {
                if (slot == ClothingSlots.Neck)
                {
                    scaleOverride = owlScaleNeck;
                }
                else if (slot == ClothingSlots.Belt)
                {
                    scaleOverride = owlScaleBelt;
                }
                else if (slot == ClothingSlots.Glasses)
                {
                    posOverride = owlPosGlasses;
                }
                else if (slot == ClothingSlots.InBeak)
                {
                    rotOverride = owlRotInBeak;
                    posOverride = owlPosInBeak;
                }
            }
            else if (curBodyType == BirbFactory.BirbBodyType.Hawk)
            {
                if (slot == ClothingSlots.Neck)
                {
                    scaleOverride = hawkScaleNeck;
                }
                else if (slot == ClothingSlots.Belt)
                {
                    scaleOverride = hawkScaleBelt;
                }
                else if (slot == ClothingSlots.Glasses)
                {
                    posOverride = hawkPosGlasses;
                }
                else if (slot == ClothingSlots.InBeak)
                {
                    rotOverride = hawkRotInBeak;
                    posOverride = hawkPosInBeak;
                }
            }
            else
            { // birds have special transforms based on beaks:
                // Non-owl, non-hawk bodies choose offsets from the spawned beak name, so the beak
                // must be current before clothing is worn.
                switch (curBeak)
                {
                    
                    case BeakType_Parrot:
                        if (slot == ClothingSlots.Glasses)
                        {
                            posOverride = parrotPosGlasses;
                        }
                        else if (slot == ClothingSlots.InBeak)
                        {
                            rotOverride = parrotRotInBeak;
                            posOverride = parrotPosInBeak;
                        }
                        break;
                    case BeakType_Cockatiel:
                    case BeakType_Kakapo:
                        if (slot == ClothingSlots.Glasses)
                        {
                            posOverride = cockatielPosGlasses;
                        }
                        else if (slot == ClothingSlots.InBeak)
                        {
                            rotOverride = cockatielRotInBeak;
                            posOverride = cockatielPosInBeak;
                        }
                        break;
                    case BeakType_Kookaburra:
                        if (slot == ClothingSlots.InBeak)
                        {
                            rotOverride = kookaburraRotInBeak;
                            posOverride = kookaburraPosInBeak;
                        }
                        break;
                    default:
                        curClothing[(int)slot].MountToBirb(this);
                        break;
                }
            }

            // parent and reset:
            curClothing[(int)slot].MountToBirbAdjusted(this, posOverride, rotOverride, scaleOverride);

        }

        /// <summary>
        /// Refreshes the stored defaults from the getters first, so the player's bird pulls its
        /// saved choices into these fields. Skin goes first so the items mount on the correct rig.
        /// Items that ChangeSkin already re-wore under the same name are skipped by the duplicate
        /// check. The mood comes last.
        /// </summary>
        public void ChangeIntoDefaultClothing()
        {
            // refresh internal stored defaults:
            defaultSkin = DefaultSkin;
            defaultHat = DefaultHat;
            defaultGlasses = DefaultGlasses;
            defaultNeck = DefaultNeck;
            defaultBelt = DefaultBelt;
            defaultBack = DefaultBack;

            // change into the defaults:
            if (!string.IsNullOrEmpty(defaultSkin))
            {
                ChangeSkin(defaultSkin);
            }
            if (!string.IsNullOrEmpty(defaultHat))
            {
                ChangeClothing(defaultHat, false);
            }
            if (!string.IsNullOrEmpty(defaultGlasses))
            {
                ChangeClothing(defaultGlasses, false);
            }
            if (!string.IsNullOrEmpty(defaultNeck))
            {
                ChangeClothing(defaultNeck, false);
            }
            if (!string.IsNullOrEmpty(defaultBelt))
            {
                ChangeClothing(defaultBelt, false);
            }
            if (!string.IsNullOrEmpty(defaultFootL))
            {
                ChangeClothing(defaultFootL, false);
            }
            if (!string.IsNullOrEmpty(defaultFootR))
            {
                ChangeClothing(defaultFootR, false);
            }
            if (!string.IsNullOrEmpty(defaultBack))
            {
                ChangeClothing(defaultBack, false);
            }
            if (!string.IsNullOrEmpty(defaultInBeak))
            {
                ChangeClothing(defaultInBeak, false);
            }

            if (!string.IsNullOrEmpty(defaultMood)) {
                SetCurMood (defaultMood, false);
            }
        }

        /// <summary>
        /// The player's choice goes to saved storage and an NPC's to the field. An empty skin still
        /// shows the "Pink" skin, but the stored value stays empty.
        /// </summary>
        public void SetDefaultSkin(string newSkin)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + BirbDecorator.SpeciesSlots.Species.ToString(), newSkin);
            }
            else
            { // store it privately if this is not:
                defaultSkin = newSkin;
            }

            if (string.IsNullOrEmpty(newSkin))
            {
                ChangeSkin("Pink");
            }
            else
            {
                ChangeSkin(newSkin);
            }
        }

        /// <summary>
        /// An empty name strips the hat only when one is named in the slot; any other empty case
        /// reaches ChangeClothing, which returns at once. Re-selecting the worn hat is skipped by
        /// ChangeClothing's duplicate check.
        /// </summary>
        public void SetDefaultHat(string newClothing)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + ClothingSlots.Hat.ToString(), newClothing);
            }
            else
            { // store it privately if this is not:
                defaultHat = newClothing;
            }

            if (string.IsNullOrEmpty(newClothing) && !string.IsNullOrEmpty(clothingNames[(int)ClothingSlots.Hat]))
            { // remove it:
                StripClothing(ClothingSlots.Hat);
            }
            else
            { // wear it:
                ChangeClothing(newClothing);
            }
        }
        /// <summary>
        /// Same save-then-apply pattern as SetDefaultHat, under the Glasses key and slot.
        /// </summary>
        public void SetDefaultGlasses(string newClothing)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + ClothingSlots.Glasses.ToString(), newClothing);
            }
            else
            { // store it privately if this is not:
                defaultGlasses = newClothing;
            }

            if (string.IsNullOrEmpty(newClothing) && !string.IsNullOrEmpty(clothingNames[(int)ClothingSlots.Glasses]))
            { // remove it:
                StripClothing(ClothingSlots.Glasses);
            }
            else
            { // wear it:
                ChangeClothing(newClothing);
            }
        }
        /// <summary>
        /// Same save-then-apply pattern as SetDefaultHat, under the Neck key and slot.
        /// </summary>
        public void SetDefaultNeck(string newClothing)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + ClothingSlots.Neck.ToString(), newClothing);
            }
            else
            { // store it privately if this is not:
                defaultNeck = newClothing;
            }

            if (string.IsNullOrEmpty(newClothing) && !string.IsNullOrEmpty(clothingNames[(int)ClothingSlots.Neck]))
            { // remove it:
                StripClothing(ClothingSlots.Neck);
            }
            else
            { // wear it:
                ChangeClothing(newClothing);
            }
        }
        /// <summary>
        /// Same save-then-apply pattern as SetDefaultHat, under the Belt key and slot.
        /// </summary>
        public void SetDefaultBelt(string newClothing)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + ClothingSlots.Belt.ToString(), newClothing);
            }
            else
            { // store it privately if this is not:
                defaultBelt = newClothing;
            }

            if (string.IsNullOrEmpty(newClothing) && !string.IsNullOrEmpty(clothingNames[(int)ClothingSlots.Belt]))
            { // remove it:
                StripClothing(ClothingSlots.Belt);
            }
            else
            { // wear it:
                ChangeClothing(newClothing);
            }
        }
        /// <summary>
        /// Same save-then-apply pattern as SetDefaultHat, under the Back key and slot.
        /// </summary>
        public void SetDefaultBack(string newClothing)
        {
            if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Rider.OurDecorator == this)
            { // store it in options if this is the player:
                PersistenceManager.SaveString(BirbDecorator.defaultSlotsHeader + ClothingSlots.Back.ToString(), newClothing);
            }
            else
            { // store it privately if this is not:
                defaultBack = newClothing;
            }

            if (string.IsNullOrEmpty(newClothing) && !string.IsNullOrEmpty(clothingNames[(int)ClothingSlots.Back]))
            { // remove it:
                StripClothing(ClothingSlots.Back);
            }
            else
            { // wear it:
                ChangeClothing(newClothing);
            }
        }

        /// <summary>
        /// Every sound is played as BirdVoice on the PC emitter at this bird's transform, the same
        /// category and emitter Update polls for the beak_noise bool. When
        /// OptionsManager.HappyBirds is set, angrybird plays the happy group instead.
        /// </summary>
        public void PlayBeakSound(BeakSounds beakSound) {
            bool isSkaterObstructing = false;
            if (ourSkater != null && ourSkater.OurSkateboard == (SkateboardGateway)ImportantStuff.PlayerSkateboard) {
                isSkaterObstructing = true;
            }
            SoundManager.SoundEmitters emitter = SoundManager.SoundEmitters.PC;

            switch (beakSound) {
            case BeakSounds.screm:
                SoundManager.PlaySoundGroup(sound_screm, SoundManager.SoundCategories.BirdVoice, emitter, gameObject.transform);
                break;
            case BeakSounds.happybird:
                SoundManager.PlaySoundGroup(sound_happybird, SoundManager.SoundCategories.BirdVoice, emitter, gameObject.transform);
                break;
            case BeakSounds.angrybird:
                if (OptionsManager.HappyBirds) {
                    SoundManager.PlaySoundGroup(sound_happybird, SoundManager.SoundCategories.BirdVoice, emitter, gameObject.transform);
                } else {
                    SoundManager.PlaySoundGroup(sound_angrybird, SoundManager.SoundCategories.BirdVoice, emitter, gameObject.transform);
                }
                break;
            }
        }
    }
}
