using System.Collections.Generic;
using I2.Loc;
using PathologicalGames;
using Skatebirb;
using Skatebirb.Birbs;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.SkateControl;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Slots = Skatebirb.Birbs.BirbDecorator.ClothingSlots;

namespace Host
{
    /// <summary>
    /// The birb dressing part: the level's BirbFactory (skins, clothes, beaks, crests, board
    /// materials) with the "Birb Clothes", "Birb Beaks" and "Birb Crests" pools; the rider's
    /// body types with their bones and the board's decorator; and the Create-A-Birb and
    /// Pet-The-Birb windows every canvas holds. Art is blank.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The catalogue. A name an unlockable group lists ("cockatiel", "patreon cap",
        /// "patreon scarf", "checkered deck", "glow wheels") is locked until its group is.
        /// </summary>
        public static readonly string[] BirbSkins = { "Pink", "cockatiel", "barn owl" };
        public static readonly string[] BirbHats = { "beanie", "patreon cap", "top hat" };
        public static readonly string[] BirbGlasses = { "shades", "monocle" };
        public static readonly string[] BirbNecks = { "bandana", "patreon scarf" };
        public static readonly string[] BirbBelts = { "fanny pack", "tool belt" };
        public static readonly string[] BirbBacks = { "backpack", "cape" };
        /// <summary>
        /// Order matters: BirbSlotDefaults gives a fresh save the first deck and the first wheel
        /// set, so reordering these changes the default.
        /// </summary>
        public static readonly string[] BoardDecks = { "plain deck", "checkered deck", "maple deck" };
        public static readonly string[] BoardWheelSets = { "white wheels", "glow wheels", "red wheels" };

        /// <summary>
        /// Each skin's name must also appear in BirbSkins, and "Pink" is the species a fresh save
        /// wears. Every beak becomes two pooled pieces, "&lt;beak&gt; Top" and "&lt;beak&gt;
        /// Bottom", and every crest becomes one.
        /// </summary>
        static readonly (string skin, BirbFactory.BirbBodyType body, string beak, string crest)[] SkinDefs =
        {
            ("Pink", BirbFactory.BirbBodyType.Birb, "Pink Beak", "Pink Fluff"),
            ("cockatiel", BirbFactory.BirbBodyType.Birb, "Cockatiel Beak", "Cockatiel Crest"),
            ("barn owl", BirbFactory.BirbBodyType.Owl, "Owl Beak", "Owl Tufts"),
        };

        /// <summary>
        /// The bones every body carries (a piece mounts on the one it names).
        /// </summary>
        static readonly string[] BirbBones = { "spine", "hips", "neck", "head", "jaw" };

        /// <summary>
        /// Scenes without a rider still get the factory and pools; dressing needs a board.
        /// </summary>
        static partial void LevelBirb(string scene)
        {
            AddBirbFactory();
            if (Board != null)
            {
                DressRider(Board);
            }
        }

        /// <summary>
        /// The birb behind the title: the level's rider and camera rig, dressed as the level's,
        /// so Customize can open from the title menu; its board is held still and takes no input.
        /// </summary>
        static void TitleBirb()
        {
            // The rider comes first: BuildCameraRig reads Board.Rider, and DressRider dresses
            // Board.
            Board = BuildRider();
            // Kinematic so physics never moves it behind the menu.
            Board.RigidBody.isKinematic = true;
            // With ControlBoard off, player input cannot steer the title birb.
            Board.Rider.GetComponent<ControlBoard>().enabled = false;
            ManagersObject.GetComponent<ImportantStuff>().Set("playerSkateboard", Board);
            BuildCameraRig();
            AddBirbFactory();
            DressRider(Board);
        }

        /// <summary>
        /// Saved-slot defaults (scene data for PersistenceManager's defaultDefs): a fresh save
        /// wears the Pink skin, no clothes, and the first deck and wheel set.
        /// </summary>
        static PredefinedPersistence[] BirbSlotDefaults()
        {
            // Keys are "clothing_slots__" plus the slot's enum name, e.g. "clothing_slots__Hat".
            // An empty string is the value for an empty slot.
            var defaults = new List<PredefinedPersistence> { SlotDefault("clothing_slots__Species", "Pink") };
            // Slots.Special_Case is left out; beaks and crests follow the species rather than a
            // saved slot.
            foreach (Slots slot in new[] { Slots.Hat, Slots.Glasses, Slots.Neck, Slots.Belt, Slots.Back })
            {
                defaults.Add(SlotDefault("clothing_slots__" + slot, ""));
            }
            // "plain deck" and "white wheels" with the catalogue as it stands.
            defaults.Add(SlotDefault("skateboard_slots__Deck", BoardDecks[0]));
            defaults.Add(SlotDefault("skateboard_slots__WheelSet", BoardWheelSets[0]));
            return defaults.ToArray();
        }

        static PredefinedPersistence SlotDefault(string name, string value)
        {
            return new PredefinedPersistence { saveName = name, saveType = PersistenceTypes.String, defaultString = value };
        }

        // ------------------------------------------------------------------ factory and pools

        /// <summary>
        /// The pools come first, so they are registered when the factory wakes and looks them up.
        /// </summary>
        static void AddBirbFactory()
        {
            SpawnPool clothes = Build.Component<SpawnPool>("Birb Clothes");
            SpawnPool beaks = Build.Component<SpawnPool>("Birb Beaks");
            SpawnPool crests = Build.Component<SpawnPool>("Birb Crests");
            // Hats and glasses share the head bone; necks, belts and backs each take their own
            // bone from BirbBones.
            AddPieces(clothes, BirbHats, Slots.Hat, "head");
            AddPieces(clothes, BirbGlasses, Slots.Glasses, "head");
            AddPieces(clothes, BirbNecks, Slots.Neck, "neck");
            AddPieces(clothes, BirbBelts, Slots.Belt, "hips");
            AddPieces(clothes, BirbBacks, Slots.Back, "spine");

            var defs = new List<BirbFactory.BirbDef>();
            foreach (var (skin, body, beak, crest) in SkinDefs)
            {
                // The top half rides the head and the bottom half the jaw, e.g. "Pink Beak Top" on
                // head and "Pink Beak Bottom" on jaw.
                beaks.prefabList.Add(Piece(beak + " Top", Slots.Special_Case, "head"));
                beaks.prefabList.Add(Piece(beak + " Bottom", Slots.Special_Case, "jaw"));
                crests.prefabList.Add(Piece(crest, Slots.Special_Case, "head"));
                // Materials are named from the skin, e.g. "Pink Skin" and "Pink Beak And Feet".
                defs.Add(new BirbFactory.BirbDef
                {
                    name = skin, bodyType = body, beakType = beak, crestType = crest,
                    mainMat = Art(skin + " Skin"), feetsMat = Art(skin + " Beak And Feet"),
                });
            }

            var decks = new List<BirbFactory.BoardMainDef>();
            foreach (string deck in BoardDecks)
            {
                decks.Add(new BirbFactory.BoardMainDef { name = deck, mainMat = Art(deck) });
            }
            var wheels = new List<BirbFactory.BoardWheelDef>();
            foreach (string wheelSet in BoardWheelSets)
            {
                wheels.Add(new BirbFactory.BoardWheelDef { name = wheelSet, wheelMat = Art(wheelSet) });
            }

            // Built last, so the three pools above already exist. The beak, crest, in-beak and
            // feet lists are set to empty arrays, not left unset; beaks and crests are named per
            // skin in birbDefs.
            Build.Component<BirbFactory>("Birb Factory")
                .Set("defaultBirbEyes", Art("Birb Eyes"))
                .Set("defaultOwlEyes", Art("Owl Eyes"))
                .Set("defaultHawkEyes", Art("Hawk Eyes"))
                .Set("birbDefs", defs.ToArray())
                .Set("beaksClothes", new string[0])
                .Set("crestsClothes", new string[0])
                .Set("hatsClothes", BirbHats)
                .Set("glassesClothes", BirbGlasses)
                .Set("inBeaksClothes", new string[0])
                .Set("necksClothes", BirbNecks)
                .Set("backsClothes", BirbBacks)
                .Set("beltsClothes", BirbBelts)
                .Set("feetsClothes", new string[0])
                .Set("boardMainDefs", decks.ToArray())
                .Set("boardWheelDefs", wheels.ToArray());
        }

        static void AddPieces(SpawnPool pool, string[] names, Slots slot, string bone)
        {
            foreach (string name in names)
            {
                pool.prefabList.Add(Piece(name, slot, bone));
            }
        }

        /// <summary>
        /// A pooled piece (prefab): BirbClothing naming its slot and bone, and the model child
        /// the mount offsets go on, with one material.
        /// </summary>
        static Transform Piece(string name, Slots slot, string bone)
        {
            // The piece's root carries BirbClothing; its mesh sits on the "Model" child so mount
            // offsets can move the model without moving the root.
            GameObject piece = Engine.NewPrefab(name);
            GameObject model = Engine.NewPrefab("Model");
            model.transform.SetParent(piece.transform, false);
            // The material is named after the piece, e.g. "top hat".
            model.AddComponent<MeshRenderer>().sharedMaterials = new[] { Art(name) };
            piece.AddComponent<BirbClothing>().Set("boneName", bone).Set("clothingSlot", slot);
            return piece.transform;
        }

        static Material Art(string name)
        {
            // A blank material whose only content is its name; the name is what tells pieces
            // apart.
            return new Material { name = name };
        }

        // ------------------------------------------------------------------ the rider and board

        /// <summary>
        /// Gives the rider a Birb and an Owl body under its animation root, each an animator with
        /// bones, a mesh with skin, beak/feet and eye slots and a bone collider; the board a
        /// decorator over the deck's and the wheels' renderers.
        /// </summary>
        static void DressRider(SkateboardGateway board)
        {
            // The decorator, root and mesh were made by BuildRider. The existing mesh moves under
            // "Birb Body", and the owl gets a mesh of its own.
            BirbDecorator decorator = board.Rider.OurDecorator;
            Transform root = decorator.BirbRoot;
            SkinnedMeshRenderer birbMesh = decorator.CurMesh;
            GameObject birb = BirbBody("Birb Body", root, birbMesh);
            GameObject owl = BirbBody("Owl Body", root, null);
            // Only the Birb body shows at first, matching the default Pink skin.
            owl.SetActive(false);
            // The lookups pass true so that they still find the mesh and colliders under the
            // inactive owl.
            decorator.Set("birbAnimator", birb.GetComponent<Animator>())
                .Set("birbMesh", birb.GetComponentInChildren<SkinnedMeshRenderer>(true))
                .Set("birbBoneColliders", birb.GetComponentsInChildren<DynamicBoneCollider>(true))
                .Set("owlAnimator", owl.GetComponent<Animator>())
                .Set("owlMesh", owl.GetComponentInChildren<SkinnedMeshRenderer>(true))
                .Set("owlBoneColliders", owl.GetComponentsInChildren<DynamicBoneCollider>(true));

            MeshRenderer deckMesh = board.gameObject.AddComponent<MeshRenderer>();
            // Two material slots on the deck: the deck, then the grip tape.
            deckMesh.sharedMaterials = new[] { Art("Deck"), Art("Grip Tape") };
            var wheelMeshes = new List<MeshRenderer>();
            // These are the four wheels RiderWheel made; true includes inactive ones.
            foreach (ApplyAnisotropicFriction wheel in board.GetComponentsInChildren<ApplyAnisotropicFriction>(true))
            {
                MeshRenderer wheelMesh = wheel.gameObject.AddComponent<MeshRenderer>();
                wheelMesh.sharedMaterials = new[] { Art("Wheel") };
                wheelMeshes.Add(wheelMesh);
            }
            BoardDecorator boardDecorator = board.gameObject.AddComponent<BoardDecorator>()
                .Set("boardMainMeshes", new[] { deckMesh })
                .Set("boardWheelMeshes", wheelMeshes.ToArray());
            board.Set("ourDecorator", boardDecorator);
        }

        static GameObject BirbBody(string name, Transform root, SkinnedMeshRenderer mesh)
        {
            GameObject body = Build.Object(name, root.gameObject);
            body.AddComponent<Animator>();
            if (mesh == null)
            {
                // "Owl Body" becomes "Owl Mesh".
                mesh = Build.Component<SkinnedMeshRenderer>(name.Replace("Body", "Mesh"), body);
            }
            else
            {
                mesh.transform.SetParent(body.transform, false);
            }
            // The slot order is skin, beak and feet, then eyes.
            mesh.sharedMaterials = new[] { Art("Skin"), Art("Beak And Feet"), Art("Eyes") };
            Transform parent = body.transform;
            // This is a chain, not siblings, each bone 0.08 above its parent: spine at 0.08, hips
            // 0.16, neck 0.24, head 0.32, jaw 0.40 above the body.
            foreach (string bone in BirbBones)
            {
                parent = Build.Object(bone, parent.gameObject).transform;
                parent.localPosition = new Vector3(0f, 0.08f, 0f);
            }
            // FindChildRecursive needs "head" to stay in BirbBones, or this lookup has nothing to
            // find.
            Build.Component<DynamicBoneCollider>("Head Collider", body.transform.FindChildRecursive("head").gameObject);
            return body;
        }

        // ------------------------------------------------------------------ the windows

        /// <summary>
        /// Create-A-Birb and Pet-The-Birb, on every canvas (UIManager reaches both in every
        /// scene); they open from the pause menu and the first-time options popup.
        /// </summary>
        static void AddBirbWindows(GameObject canvas)
        {
            AddCreateABirbWindow(canvas);
            AddPetTheBirbWindow(canvas);
        }

        static void AddCreateABirbWindow(GameObject canvas)
        {
            GameObject window = Ui("Create A Birb", canvas);
            Label(window, "Header", "menu_name_create_a_birb");
            GameObject rows = Ui("Customization", window);
            GameObject tooltip = Tooltip(window);
            Transform rig = Build.Object("Camera Rig", window).transform;
            // Camera points are children of the rig, so their positions are relative to the rig.
            Transform Point(string pointName, Vector3 at) { Transform point = Build.Object(pointName, rig.gameObject).transform; point.localPosition = at; return point; }
            MenuItemDef Slider(string key, MenuItemCustomizationTypes type) => new MenuItemDef { stringKey = key, itemType = MenuItemTypes.Customization, customizationType = type };
            // The message names are carried as plain strings; a change on the window's side would
            // not be caught at compile time.
            MenuItemDef Button(string key, string msg) => new MenuItemDef { stringKey = key, itemType = MenuItemTypes.Customization, customizationType = MenuItemCustomizationTypes.Button, buttonMsg = msg };
            Window<CreateABirbWindow>(window, true)
                .Set("customizationTextSlider", SliderItem("Customization Slider").GetComponent<RectTransform>())
                .Set("customizationSpacer", OptionButtonItem("Customization Spacer", false).GetComponent<RectTransform>())
                .Set("customizationButton", OptionButtonItem("Customization Button", true).GetComponent<RectTransform>())
                .Set("customizationParent", rows.GetComponent<RectTransform>())
                .Set("tooltipLoc", tooltip.GetComponentInChildren<Localize>())
                .Set("tooltipRef", tooltip)
                .Set("cameraRigParent", rig)
                .Set("cameraMainBodyPoint", Point("Main Body Point", new Vector3(0f, 0.5f, 1.5f)))
                .Set("cameraMainBodyLookAt", Point("Main Body Look At", new Vector3(0f, 0.3f, 0f)))
                .Set("cameraHatPoint", Point("Hat Point", new Vector3(0f, 0.7f, 0.8f)))
                .Set("cameraHatLookAt", Point("Hat Look At", new Vector3(0f, 0.5f, 0f)))
                .Set("cameraBackItemsPoint", Point("Back Items Point", new Vector3(0f, 0.5f, -1.2f)))
                .Set("cameraBackItemsLookAt", Point("Back Items Look At", new Vector3(0f, 0.3f, 0f)))
                .Set("cameraDeckPoint", Point("Deck Point", new Vector3(0f, 1.4f, 1f)))
                .Set("cameraDeckLookAt", Point("Deck Look At", new Vector3(0f, 1.2f, 0f)))
                .Set("cameraWheelsPoint", Point("Wheels Point", new Vector3(0f, 1f, 1f)))
                .Set("cameraWheelsLookAt", Point("Wheels Look At", new Vector3(0f, 1.2f, 0f)))
                .Set("customizationMenuDefs", new[]
                {
                    Slider("bird_species", MenuItemCustomizationTypes.BirdSpecies),
                    Slider("bird_skateboard", MenuItemCustomizationTypes.Deck),
                    Slider("bird_wheels", MenuItemCustomizationTypes.WheelSet),
                    Slider("bird_hat", MenuItemCustomizationTypes.BirdHat),
                    Slider("bird_glasses", MenuItemCustomizationTypes.BirdGlasses),
                    Slider("bird_neck", MenuItemCustomizationTypes.BirdNeck),
                    Slider("bird_belt", MenuItemCustomizationTypes.BirdBelt),
                    Slider("bird_back", MenuItemCustomizationTypes.BirdBack),
                    new MenuItemDef { stringKey = "bird_spacer", itemType = MenuItemTypes.Customization, customizationType = MenuItemCustomizationTypes.Spacer },
                    Button("bird_randomize", "RandomizeBirb"),
                    Button("bird_done", "GoBack"),
                });
        }

        /// <summary>
        /// The petting window: the combo and fancy gauges, and the hand (an animator on a still
        /// body) in the camera rig that is placed at the rider while it shows.
        /// </summary>
        static void AddPetTheBirbWindow(GameObject canvas)
        {
            GameObject window = Ui("Pet The Birb", canvas);
            Label(window, "Header", "menu_name_pet_the_birb");
            Label(window, "Help", "pet_the_birb_instructions");
            Transform rig = Build.Object("Camera Rig", window).transform;
            Transform point = Build.Object("Main Body Point", rig.gameObject).transform;
            point.localPosition = new Vector3(0f, 0.5f, 1.2f);
            Transform lookAt = Build.Object("Main Body Look At", rig.gameObject).transform;
            lookAt.localPosition = new Vector3(0f, 0.3f, 0f);
            GameObject hand = Build.Object("Hand", rig.gameObject);
            hand.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
            Animator handAnimator = hand.AddComponent<Animator>();
            Rigidbody handBody = hand.AddComponent<Rigidbody>();
            // Kinematic and free of gravity, so the hand stays where the rig puts it instead of
            // falling or being pushed.
            handBody.isKinematic = true;
            handBody.useGravity = false;
            Window<PetTheBirbWindow>(window, true)
                .Set("cameraRigParent", rig)
                .Set("cameraMainBodyPoint", point)
                .Set("cameraMainBodyLookAt", lookAt)
                .Set("comboGauge", Ui("Combo Gauge", window).AddComponent<Image>())
                .Set("fancyGauge", Ui("Fancy Gauge", window).AddComponent<Image>())
                .Set("fancyGaugeCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f))
                .Set("handAnimator", handAnimator)
                .Set("handBody", handBody);
        }
    }
}
