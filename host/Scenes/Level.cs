/*
 * Builds a level's scene content in code. LevelWorld names the physics layers, lays the floor, and
 * builds the rider and camera rig. It then builds the rail, nubbin, gap gates, ramps and zones,
 * and registers the gaps with the mission manager. LevelHud builds the gameplay windows and the
 * contextual-help pool. The statics shared across the class are Board, Missions, RiderCamera and
 * TricksInLevel, so order matters. BuildRider must assign Board before BuildCameraRig reads
 * Board.Rider. LevelTricks, called inside LevelWorld, sets TricksInLevel, which HudTerms reads, so
 * LevelHud depends on LevelWorld having run first.
 */
using Cinemachine;
using PathologicalGames;
using Skatebirb;
using Skatebirb.Birbs;
using Skatebirb.Camera;
using Skatebirb.Gameplay;
using Skatebirb.Levels;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.SkateControl;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// A level's world and gameplay HUD: the floor, the rider on its board with four wheels and
    /// the camera rig, the tricks, a rail, a lip nubbin, gap gates, a spine of two quarter pipes,
    /// a fan, a denial zone, reset points, score and missions, and the combo, total, balancing
    /// and contextual help windows.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Used both as a gap name in namedGaps and, lowercased, as a localization key: "gaps_" +
        /// "rug gap" gives "gaps_rug gap", keeping the space.
        /// </summary>
        public const string RugGap = "Rug Gap";
        /// <summary>
        /// User layers start at 8, above Unity's built-in ones. LevelWorld names these three and
        /// turns off collisions between the board (deck and wheels) and the rider, whose crash
        /// sphere sits inside the deck's hierarchy.
        /// </summary>
        public const int BoardLayer = 8, SkateZonesLayer = 9, BirbLayer = 10;

        /// <summary>
        /// What the level's parts share besides Board: the mission manager (no missions of its
        /// own; the gaps live in its namedGaps), the rider's state-driven camera and the tricks.
        /// </summary>
        public static MissionManager Missions;
        /// <summary>
        /// Set by BuildCameraRig.
        /// </summary>
        public static CinemachineStateDrivenCamera RiderCamera;
        /// <summary>
        /// Assigned on LevelTricks' return; HudTerms iterates it to add trick names.
        /// </summary>
        public static TricksConfiguration TricksInLevel;

        /// <summary>
        /// Where the rider starts and where the level's second reset point is.
        /// </summary>
        public static readonly Vector3 LevelStart = Vector3.zero;
        /// <summary>
        /// Placed by the "Reset 1 Desk" reset point; "Reset 0" is flagged as the level start
        /// instead.
        /// </summary>
        public static readonly Vector3 DeskResetPoint = new Vector3(-8f, 0f, -10f);
        /// <summary>
        /// The floor's top face is at y 0, so the rail sits 2 cm below it and runs 3.5 m along z,
        /// from 0.5 to 4. The two rail gap gates at z 1.2 and 3.5 both fall inside that span.
        /// </summary>
        public static readonly Vector3 RailStart = new Vector3(0.5f, -0.02f, 0.5f), RailEnd = new Vector3(0.5f, -0.02f, 4f);
        /// <summary>
        /// Far past the gates at z 12–20, yet still inside the 400 m floor.
        /// </summary>
        public static readonly Vector3 SpineAt = new Vector3(0f, 0f, 100f);
        /// <summary>
        /// Each name doubles as a gap name and a "gaps_" localization key, as with RugGap.
        /// </summary>
        public const string FlipGap = "Kickflip Gap", RailGap = "Rail Gap";

        /// <summary>
        /// Layers are defined and collisions ignored first, before any board or rider object is
        /// given those layers.
        /// </summary>
        static partial void LevelWorld(string scene)
        {
            Layers.Define(BoardLayer, "Skateboard");
            Layers.Define(SkateZonesLayer, "Skate Zones");
            Layers.Define(BirbLayer, "Birb");
            Physics.IgnoreLayerCollision(BoardLayer, BirbLayer);

            // A box 1 thick centred at y −0.5 puts its top at y 0; at 400 wide it spans −200 to
            // 200 on x and z, covering every element here.
            GameObject world = Build.Object("World");
            BoxCollider floor = Build.Component<BoxCollider>("Floor", world);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            floor.size = new Vector3(400f, 1f, 400f);

            // Must precede BuildCameraRig, which reads Board.Rider for its targets.
            Board = BuildRider();
            BuildCameraRig();

            // The gateway component is handed to ImportantStuff below as the level's trickable
            // elements.
            GameObject elements = Build.Object("Trickable Elements");
            TrickableElementsGateway gateway = elements.AddComponent<TrickableElementsGateway>();
            // Expects ManagersObject to already carry an ImportantStuff component. Calling
            // LevelTricks here is also what fills TricksInLevel.
            ManagersObject.GetComponent<ImportantStuff>()
                .Set("playerSkateboard", Board)
                .Set("skateboardTricks", LevelTricks())
                .Set("trickableElements", gateway);

            // a floor rail beside the start of the run-up, a nubbin at the wall, a gate further on
            GrindableRail railStart = Build.Component<GrindableRail>("Rail Start", elements);
            // The rail is two linked nodes; the start is created in the line above.
            GrindableRail railEnd = Build.Component<GrindableRail>("Rail End", elements);
            railStart.transform.position = RailStart;
            railEnd.transform.position = RailEnd;
            // Linked both ways so a grind can move forward or back between the two ends.
            railStart.nextGrindable = railEnd;
            railEnd.prevGrindable = railStart;
            LippableNubbin nubbin = Build.Component<LippableNubbin>("Wall Nubbin", elements);
            nubbin.transform.position = new Vector3(-6f, 0f, 10f);
            // LookRotation(Vector3.left) turns the nubbin's forward to −x.
            nubbin.transform.rotation = Quaternion.LookRotation(Vector3.left);

            // the rug's gate; a kickflip gate past it and where that flip lands; grind gates at the rail's two ends
            BasicGapGate gate = LevelZone<BasicGapGate>("Rug Gap Gate", world, new Vector3(0f, 0.5f, 12f), new Vector3(4f, 1f, 0.5f), 2);
            // Gap gates go on layer 2, Unity's built-in Ignore Raycast layer, while fans, ramps
            // and vert zones use SkateZonesLayer.
            TrickGapGate flipGate = LevelZone<TrickGapGate>("Kickflip Gap Gate", world, new Vector3(0f, 1f, 16f), new Vector3(4f, 2f, 2f), 2);
            // Must match the trick's Name in LevelTricks, "Kickflip", to refer to the same trick.
            flipGate.trickName = "Kickflip";
            // FlipGap's second gate, 4 m past the flip gate; namedGaps lists the two in this
            // order.
            BasicGapGate flipLanding = LevelZone<BasicGapGate>("Kickflip Gap Landing", world, new Vector3(0f, 0.5f, 20f), new Vector3(4f, 1f, 0.5f), 2);
            // Both grind gates are 0.6 wide around x 0.5, the rail's line, at z 1.2 and 3.5.
            TrickCategoryGapGate railFrom = LevelZone<TrickCategoryGapGate>("Rail Gap Gate", world, new Vector3(0.5f, 0.5f, 1.2f), new Vector3(0.6f, 1f, 0.5f), 2)
                .Set("trickCategory", PlayTrick.TrickCategory.Grind);
            TrickCategoryGapGate railTo = LevelZone<TrickCategoryGapGate>("Rail Gap Gate End", world, new Vector3(0.5f, 0.5f, 3.5f), new Vector3(0.6f, 1f, 0.5f), 2)
                .Set("trickCategory", PlayTrick.TrickCategory.Grind);
            // Builds the spine at SpineAt under the world object.
            LevelRamps(world);
            // Unlike the gap gates, the fan, denial zone and ramp zones share SkateZonesLayer.
            FanZone fan = LevelZone<FanZone>("Desk Fan", world, new Vector3(8f, 1f, 0f), new Vector3(2f, 2f, 2f), SkateZonesLayer);
            fan.fanPushForce = 15f;
            fan.upForceMult = 2f;
            LevelZone<AreaDenialZone>("Under The Bed", world, new Vector3(-15f, 0.5f, 15f), new Vector3(3f, 1f, 3f), SkateZonesLayer);

            // This point is flagged rather than positioned; the desk point below gets an explicit
            // position.
            Build.Component<ResetPoint>("Reset 0 Level Start", world).isLevelStart = true;
            Build.Component<ResetPoint>("Reset 1 Desk", world).transform.position = DeskResetPoint;

            Build.Component<ScoreControl>("Score", world);
            // The manager starts with no missions. missionPreReqs needs an empty array of a
            // non-public nested type, so it is built by reflection with Array.CreateInstance at
            // length 0. Each gap lists its gates in order: Rug Gap has one gate worth 250, while
            // Kickflip Gap and Rail Gap have two each, worth 100.
            Missions = Build.Component<MissionManager>("Missions", world)
                .Set("missionDefs", new MissionDef[0])
                .Set("missionPreReqs", System.Array.CreateInstance(typeof(MissionManager).GetNestedType("MissionPreReq", System.Reflection.BindingFlags.NonPublic), 0))
                .Set("namedGaps", new[]
                {
                    new MissionManager.GapGateSequence { gapName = RugGap, score = 250, gates = new GapGateZone[] { gate } },
                    new MissionManager.GapGateSequence { gapName = FlipGap, score = 100, gates = new GapGateZone[] { flipGate, flipLanding } },
                    new MissionManager.GapGateSequence { gapName = RailGap, score = 100, gates = new GapGateZone[] { railFrom, railTo } },
                });
        }

        /// <summary>
        /// A spine at the end of the run: two quarter pipes back to back with a flat deck a metre
        /// wide between their copings, so a board goes vert up one and can transfer to the other.
        /// </summary>
        static void LevelRamps(GameObject world)
        {
            GameObject spine = Build.Object("Spine", world);
            spine.transform.position = SpineAt;
            // The deck box spans y 0–3 and local z −0.5 to 0.5, so its two faces at z ±0.5 are
            // where the pipes' copings meet it.
            BoxCollider top = spine.AddComponent<BoxCollider>();
            top.center = new Vector3(0f, 1.5f, 0f);
            top.size = new Vector3(4f, 3f, 1f);
            // Yaws of 0 and 180 put the two pipes on opposite faces of the deck, back to back.
            QuarterPipe("Quarter Pipe", spine, 0f);
            QuarterPipe("Back Quarter Pipe", spine, 180f);
        }

        /// <summary>
        /// A quarter pipe against the spine's deck: its curve, four sloped boxes 2.5 high, in a
        /// RampZone, and over its coping a VertZone facing its own side, whose plane stands just
        /// off the deck's vertical side so a board coming down clears the coping.
        /// </summary>
        static void QuarterPipe(string name, GameObject spine, float yaw)
        {
            GameObject pipe = Build.Object(name, spine);
            // Rotating (0,0,−0.5) by the yaw gives (0,0,−0.5) at yaw 0 and (0,0,0.5) at yaw 180.
            // Either way the pipe's local z 0 lies on a deck face, and its curve extends into
            // negative local z, away from the deck.
            pipe.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            pipe.transform.localPosition = pipe.transform.localRotation * new Vector3(0f, 0f, -0.5f);
            // The zone is placed at the pipe's own world position. Its centre is shifted to (0,
            // 1.5, −1.25), so the box covers pipe-local y 0–3 and z −2.5 to 0, the whole curve.
            LevelZone<RampZone>(name + " Ramp", pipe, pipe.transform.position, new Vector3(4f, 3f, 2.5f), SkateZonesLayer)
                .GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, -1.25f);
            // the curve of radius 2.5 up to the coping at local z 0; the deck's side goes on up to 3
            for (int i = 0; i < 4; i++)
            {
                // Four steps of 22.5° run the angle from 0 to 90°.
                float a = i * 22.5f * Mathf.Deg2Rad, b = a + 22.5f * Mathf.Deg2Rad;
                // The points lie on a circle of radius 2.5 centred at local y 2.5, z −2.5. At 0°
                // the point is the bottom (0, −2.5); at 90° it is the coping (2.5, 0). The first
                // step goes from (0, −2.5) to about (0.19, −1.54), a chord of about 0.975.
                Vector3 from = new Vector3(0f, 2.5f - 2.5f * Mathf.Cos(a), 2.5f * Mathf.Sin(a) - 2.5f);
                Vector3 to = new Vector3(0f, 2.5f - 2.5f * Mathf.Cos(b), 2.5f * Mathf.Sin(b) - 2.5f);
                BoxCollider slope = Build.Component<BoxCollider>(name + " Slope", pipe);
                // Aiming the box's z along the chord tilts it to the slope.
                slope.transform.localRotation = Quaternion.LookRotation(to - from);
                // Starting from the chord's midpoint, the box is pushed 0.25 down its own up axis,
                // half its 0.5 thickness, so its top face lies on the chord.
                slope.transform.localPosition = (from + to) * 0.5f - slope.transform.localRotation * new Vector3(0f, 0.25f, 0f);
                // The extra 0.02 makes neighbouring slope boxes overlap slightly at each joint.
                slope.size = new Vector3(4f, 0.5f, (to - from).magnitude + 0.02f);
            }
            // Placed 4 up and 5 cm off the deck face on the pipe's side. With the 180° yaw and the
            // collider centre shifted 0.3, the box covers pipe-local y 2–6 and z −0.05 to −0.65,
            // just in front of the deck above the coping at 2.5.
            VertZone vert = LevelZone<VertZone>(name + " Vert", pipe, pipe.transform.TransformPoint(new Vector3(0f, 4f, -0.05f)), new Vector3(4f, 4f, 0.6f), SkateZonesLayer);
            vert.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            vert.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 0.3f);
        }

        /// <summary>
        /// The board: a deck body with trucks, force points and feet, graphics that tilt with the
        /// steering, four wheel bodies held to it by joints, each with a trail that shows behind
        /// the way it rolls, and the rider on it.
        /// </summary>
        static SkateboardGateway BuildRider()
        {
            GameObject deck = Build.Object("Skateboard");
            // The deck and wheels share BoardLayer, which LevelWorld set not to collide with the
            // rider's BirbLayer.
            deck.layer = BoardLayer;
            deck.transform.position = LevelStart;
            // The Rigidbody has to exist before RiderWheel runs, because each wheel's FixedJoint
            // connects to it.
            Rigidbody body = deck.AddComponent<Rigidbody>();
            body.mass = 2f;
            body.drag = 0.2f;
            // Centre y 0.05 with height 0.1 puts the box's bottom at the deck's pivot. Its 0.8
            // length matches the nose and tail force points at ±0.4.
            BoxCollider deckBox = deck.AddComponent<BoxCollider>();
            deckBox.center = new Vector3(0f, 0.05f, 0f);
            deckBox.size = new Vector3(0.22f, 0.1f, 0.8f);
            // The gateway must exist before RiderWheel, which looks it up with GetComponent for
            // the wheel trail handler.
            SkateboardGateway gateway = deck.AddComponent<SkateboardGateway>();
            ApplyMovement movement = deck.AddComponent<ApplyMovement>();
            movement.Set("ourSkateboard", gateway)
                .Set("SkatingForce", 40f)
                .Set("BrakingForce", 20f);

            Build.Component<RotateGraphicsOnDirectionApplied>("Board Graphics", deck).Set("movement", movement);
            Transform truckFront = RiderPoint("Truck Front", deck, 0.22f);
            // Both trucks sit 0.22 from centre, matching the wheels' z; the rear one is turned
            // 180° to face back.
            Transform truckRear = RiderPoint("Truck Rear", deck, -0.22f);
            truckRear.localRotation = Quaternion.Euler(0f, 180f, 0f);

            // Positive "along" values are toward the nose. Regular and goofy feet share the same
            // four positions: ±0.35 and ±0.15. The wheels sit at x ±0.08 under the trucks.
            // groundsAgainst is the mask 1 << 0 = 1, layer 0 only.
            gateway.Set("rigidBody", body)
                .Set("movement", movement)
                .Set("truckFront", truckFront)
                .Set("truckRear", truckRear)
                .Set("noseForcePosition", RiderPoint("Nose Force", deck, 0.4f))
                .Set("frontTruckForcePosition", RiderPoint("Front Truck Force", deck, 0.22f))
                .Set("backTruckForcePosition", RiderPoint("Back Truck Force", deck, -0.22f))
                .Set("tailForcePosition", RiderPoint("Tail Force", deck, -0.4f))
                .Set("footNose", RiderPoint("Foot Nose", deck, 0.35f))
                .Set("footFront", RiderPoint("Foot Front", deck, 0.15f))
                .Set("footBack", RiderPoint("Foot Back", deck, -0.15f))
                .Set("footTail", RiderPoint("Foot Tail", deck, -0.35f))
                .Set("footNoseGoofy", RiderPoint("Foot Nose Goofy", deck, 0.35f))
                .Set("footFrontGoofy", RiderPoint("Foot Front Goofy", deck, 0.15f))
                .Set("footBackGoofy", RiderPoint("Foot Back Goofy", deck, -0.15f))
                .Set("footTailGoofy", RiderPoint("Foot Tail Goofy", deck, -0.35f))
                .Set("wheelFrontLeft", RiderWheel("Wheel Front Left", deck, movement, -0.08f, 0.22f, false))
                .Set("wheelFrontRight", RiderWheel("Wheel Front Right", deck, movement, 0.08f, 0.22f, false))
                .Set("wheelRearLeft", RiderWheel("Wheel Rear Left", deck, movement, -0.08f, -0.22f, true))
                .Set("wheelRearRight", RiderWheel("Wheel Rear Right", deck, movement, 0.08f, -0.22f, true))
                .Set("groundsAgainst", (LayerMask)(1 << 0));

            // the rider: its crash body and sphere stay still and off while it rides
            GameObject rider = Build.Object("Rider", deck);
            // BirbLayer keeps the rider's crash sphere from colliding with the board it rides on.
            rider.layer = BirbLayer;
            Rigidbody crashBody = rider.AddComponent<Rigidbody>();
            // Kinematic with its sphere disabled, the crash body takes no part in physics while
            // riding.
            crashBody.isKinematic = true;
            SphereCollider crashGeom = rider.AddComponent<SphereCollider>();
            crashGeom.center = new Vector3(0f, 0.3f, 0f);
            crashGeom.radius = 0.2f;
            crashGeom.enabled = false;
            Skater skater = rider.AddComponent<Skater>();
            rider.AddComponent<ControlBoard>();
            // The Animator added here is read back with GetComponent when the decorator is built
            // below.
            Transform birbRoot = Build.Object("Birb Root", rider).transform;
            birbRoot.gameObject.AddComponent<Animator>();
            // avoidLayers uses the same layer-0 mask as the board's groundsAgainst.
            skater.Set("ourSkateboard", gateway)
                .Set("getBackUpHere", Build.Object("Get Back Up Here", rider).transform)
                .Set("bailHere", Build.Object("Bail Here", rider).transform)
                .Set("crashBody", crashBody)
                .Set("crashGeoms", new[] { crashGeom })
                .Set("ridingEulers", new Vector3(0f, 90f, 0f))
                .Set("avoidLayers", (LayerMask)(1 << 0));
            // The IK targets and kick and retract transforms are created at the rider's origin,
            // with no offsets set.
            skater.leftFootTarget = Build.Component<LegIKTargeter>("Left Foot IK", rider);
            skater.rightFootTarget = Build.Component<LegIKTargeter>("Right Foot IK", rider);
            skater.kickLeftFore = Build.Object("Kick Left Fore", rider).transform;
            skater.kickLeftBack = Build.Object("Kick Left Back", rider).transform;
            skater.retractLeft = Build.Object("Retract Left", rider).transform;
            skater.kickRightFore = Build.Object("Kick Right Fore", rider).transform;
            skater.kickRightBack = Build.Object("Kick Right Back", rider).transform;
            skater.retractRight = Build.Object("Retract Right", rider).transform;
            BirbDecorator decorator = rider.AddComponent<BirbDecorator>()
                .Set("animationRoot", birbRoot)
                .Set("ourSkater", skater)
                .Set("birbMesh", Build.Component<SkinnedMeshRenderer>("Birb Mesh", birbRoot.gameObject))
                .Set("birbAnimator", birbRoot.GetComponent<Animator>());
            // Closing the references both ways: skater to decorator, and the gateway to its rider.
            // BuildCameraRig later reads Board.Rider.
            skater.Set("ourDecorator", decorator);
            gateway.Set("rider", skater);
            return gateway;
        }

        /// <summary>
        /// Every point sits on the deck's centre line at y 0.05, mid-thickness of the 0.1 deck box.
        /// </summary>
        static Transform RiderPoint(string name, GameObject deck, float along)
        {
            Transform point = Build.Object(name, deck).transform;
            point.localPosition = new Vector3(0f, 0.05f, along);
            return point;
        }

        static ApplyAnisotropicFriction RiderWheel(string name, GameObject deck, ApplyMovement movement, float side, float along, bool rear)
        {
            GameObject wheel = Build.Object(name, deck);
            wheel.layer = BoardLayer;
            // "side" is x (−0.08 left, 0.08 right) and "along" is z; y 0.03 sits just above the
            // deck box's bottom.
            wheel.transform.localPosition = new Vector3(side, 0.03f, along);
            Rigidbody body = wheel.AddComponent<Rigidbody>();
            body.mass = 0.25f;
            // Light, gravity-free, and welded to the deck by the FixedJoint, so it moves with the
            // deck body.
            body.useGravity = false;
            wheel.AddComponent<FixedJoint>().connectedBody = deck.GetComponent<Rigidbody>();
            wheel.AddComponent<WheelTrailHandler>()
                .Set("ourTrail", wheel.AddComponent<TrailRenderer>())
                .Set("ourSkateboard", deck.GetComponent<SkateboardGateway>())
                .Set("isBackWheel", rear);
            // Friction is set along local x, across the board's z length, at 0.25. The rear flag
            // matches the one given to the trail handler.
            return wheel.AddComponent<ApplyAnisotropicFriction>()
                .Set("ourMovement", movement)
                .Set("frictionDirection", Vector3.right)
                .Set("friction", 0.25f)
                .Set("rearWheel", rear);
        }

        /// <summary>
        /// The box is always a trigger sized from the argument, with the position given in world
        /// space. The caller's layer picks gate (2) or skate zone (9). The added component is
        /// returned so callers can configure it.
        /// </summary>
        static T LevelZone<T>(string name, GameObject parent, Vector3 position, Vector3 size, int layer) where T : Component
        {
            GameObject zone = Build.Object(name, parent);
            zone.layer = layer;
            zone.transform.position = position;
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return zone.AddComponent<T>();
        }

        /// <summary>
        /// The rider's camera: a state-driven camera whose "Unified" and "Panning" bools pick the
        /// orbiting or the panning child, and the brain that drives them.
        /// </summary>
        static void BuildCameraRig()
        {
            GameObject rig = Build.Object("Skate Camera");
            // This Animator is the state-driven camera's animated target; its states select
            // between the two child cameras.
            Animator states = rig.AddComponent<Animator>();
            RiderCamera = rig.AddComponent<CinemachineStateDrivenCamera>();
            GameObject unified = Build.Object("Unified Camera", rig);
            CinemachineVirtualCamera unifiedCam = unified.AddComponent<CinemachineVirtualCamera>();
            CinemachineUnifiedCamLogic unifiedLogic = unified.AddComponent<CinemachineUnifiedCamLogic>();
            GameObject panning = Build.Object("Panning Camera", rig);
            CinemachineVirtualCamera panningCam = panning.AddComponent<CinemachineVirtualCamera>();
            CinemachinePanningCamLogic panningLogic = panning.AddComponent<CinemachinePanningCamLogic>();
            // Requires Board to be set already. Both children and the state-driven camera look at
            // the rider, and the state-driven camera also follows it.
            Transform lookAt = Board.Rider.transform;
            unifiedCam.m_LookAt = lookAt;
            panningCam.m_LookAt = lookAt;
            RiderCamera.m_LookAt = lookAt;
            RiderCamera.m_Follow = lookAt;
            RiderCamera.m_AnimatedTarget = states;
            // Each instruction pairs a state name with one child virtual camera.
            RiderCamera.m_Instructions = new[]
            {
                new CinemachineStateDrivenCamera.Instruction("Unified", unifiedCam),
                new CinemachineStateDrivenCamera.Instruction("Panning", panningCam),
            };
            // The brain gets both cameras' logic components and a fixed look target under the
            // panning camera.
            rig.AddComponent<SkateCamStateBrain>()
                .Set("unifiedCamRef", unifiedLogic)
                .Set("panningCamRef", panningLogic)
                .Set("panningCamFixedLookTarget", Build.Object("Fixed Look Target", panning).transform);
        }

        /// <summary>
        /// The tricks the code plays by name. Pops and flips push or spin the deck over a short
        /// key; grabs are held; grinds, lips and manuals balance; Screm and Twist only score.
        /// </summary>
        static TricksConfiguration LevelTricks()
        {
            var tricks = new System.Collections.Generic.List<Trick>();
            // LocID replaces spaces and hyphens with underscores, so "50-50 Grind" becomes
            // "50_50_Grind". By default a trick scores 100, works in the air, isn't held, and
            // needs no element.
            Trick Add(string name, TrickableElement element = TrickableElement.None, float score = 100f, bool inAir = true, bool held = false, params TrickKey[] keys)
            {
                // Each trick starts with a combo value of 1 and its score, as BaseComboAndScore
                // (1, score).
                var trick = new Trick
                {
                    Name = name, LocID = name.Replace(' ', '_').Replace('-', '_'), Keys = keys,
                    Grind = new GrindStyle(), Lip = new LipStyle(), Balance = new BalanceStyle(),
                    ActivableOnAir = inAir, CanBeHeld = held, RequiredElement = element,
                    BaseComboAndScore = new Vector2(1f, score),
                };
                tricks.Add(trick);
                return trick;
            }
            // Each key starts at time 0 and ends at "end", with an optional sound ID.
            TrickKey Key(float end, Vector3 verticalForce, Vector3 torque, string sound = null)
            {
                return new TrickKey
                {
                    Time = new TrickTime { StartTime = 0f, EndTime = end }, SoundID = sound,
                    Force = new TrickForce { VerticalAlignedForce = verticalForce, Torque = torque },
                };
            }

            // Ollie works only on the ground, with an upward force of 90; Air Ollie works in the
            // air with 70. They share the "ollie" sound.
            Add("Ollie", score: 50f, inAir: false, keys: Key(0.1f, new Vector3(0f, 90f, 0f), Vector3.zero, "ollie"));
            Add("Air Ollie", score: 50f, keys: Key(0.1f, new Vector3(0f, 70f, 0f), Vector3.zero, "ollie"));
            // Each flip gets a single 0.2-second torque key. Signs pick direction: Kickflip is +2
            // on z and Heelflip −2, and the varials add ±1 on y.
            foreach (var (flip, spin) in new[]
            {
                ("Kickflip", new Vector3(0f, 0f, 2f)), ("Heelflip", new Vector3(0f, 0f, -2f)),
                ("Varial Kickflip", new Vector3(0f, 1f, 2f)), ("Varial Heelflip", new Vector3(0f, -1f, -2f)),
                ("Hardflip", new Vector3(1f, 0f, 2f)), ("Inward Heelflip", new Vector3(0f, 1f, -2f)),
                ("Pop Shuvit", new Vector3(0f, 1f, 0f)), ("Impossible", new Vector3(2f, 0f, 0f)),
            })
            {
                // Keys[0] exists because exactly one key is passed.
                Trick trick = Add(flip, keys: Key(0.2f, Vector3.zero, spin));
                trick.ForceUpright = true;
                trick.Keys[0].BlockTwist = true;
            }
            // Grabs can be held and carry a zero-force key of 0.2 s.
            foreach (string grab in new[] { "Grab Monch", "Grab Nose", "Grab Tail", "Grab Squirrel", "Grab Mindy" })
            {
                Add(grab, held: true, keys: Key(0.2f, Vector3.zero, Vector3.zero));
            }
            // Manuals are ground-only and need a Manualing element. Manual balances on the back
            // truck, Nose Manual on the front.
            Add("Manual", TrickableElement.Manualing, inAir: false).Balance.BackTruck = true;
            Add("Nose Manual", TrickableElement.Manualing, inAir: false).Balance.FrontTruck = true;
            // Grinds require a Grindable element, and lip tricks below require a Lippable one.
            foreach (string grind in new[] { "50-50 Grind", "Boardslide", "Noseslide", "Tailslide", "Crook", "Smith", "Transfer" })
            {
                Add(grind, TrickableElement.Grindable);
            }
            foreach (string lip in new[] { "Lip Nose Stall", "Lip Tail Stall", "Lip Noseblunt", "Lip Blunt" })
            {
                Add(lip, TrickableElement.Lippable);
            }
            // Screm and Twist get explicit empty key arrays, scoring 10 and 50.
            Add("Screm", score: 10f, keys: new TrickKey[0]);
            Add("Twist", score: 50f, keys: new TrickKey[0]);
            foreach (Trick trick in tricks)
            {
                trick.Keys ??= new TrickKey[0];
            }

            // Created at runtime rather than loaded as an asset, then stored in TricksInLevel as
            // it is returned.
            var config = ScriptableObject.CreateInstance<TricksConfiguration>();
            config.name = "Tricks";
            return TricksInLevel = config.Set("tricks", tricks.ToArray());
        }

        /// <summary>
        /// The gameplay windows: combo score, total score, balancing and contextual help (with
        /// the pool its hints come from).
        /// </summary>
        static partial void LevelHud(string scene)
        {
            if (UICanvas == null)
            {
                // LevelGlyphs returns early when UICanvas is null; creating it here gives later
                // HUD code a canvas.
                UICanvas = Build.Component<Canvas>("UI Canvas");
            }
            GameObject canvas = UICanvas.gameObject;
            // Needs TricksInLevel, which LevelWorld fills.
            HudTerms();

            GameObject combo = Build.Object("Combo Score", canvas);
            // Each window object is deactivated before its component is added. The window itself
            // gets defaultToActive true and the "gameplay" group.
            combo.SetActive(false);
            combo.AddComponent<ComboScoreWindow>()
                .Set("defaultToActive", true).Set("windowGroup", "gameplay")
                .Set("lastTrickNameTxt", HudText("Last Trick", combo))
                .Set("recentTrickNamesTxt", HudText("Recent Tricks", combo))
                .Set("comboMultTxt", HudText("Multiplier", combo))
                .Set("lastTrickScoreTxt", HudText("Last Trick Score", combo))
                .Set("comboScoreTxt", HudText("Combo Score", combo))
                .Set("comboGauge", Build.Component<Image>("Combo Gauge", combo))
                .Set("fancyGauge", Build.Component<Image>("Fancy Gauge", combo))
                .Set("fancyGaugeCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));

            GameObject total = Build.Object("Total Score", canvas);
            total.SetActive(false);
            GameObject overall = Build.Object("Score Display", total);
            GameObject mission = Build.Object("Mission Display", total);
            total.AddComponent<TotalScoreWindow>()
                .Set("defaultToActive", true).Set("windowGroup", "gameplay")
                .Set("scoreOverallDisplay", overall)
                .Set("scoreLatestComboTxt", HudText("Latest Combo", overall))
                .Set("scoreSessionTxt", HudText("Session Score", overall))
                .Set("missionDisplay", mission)
                .Set("missionCurrentGoalTxt", HudText("Goal", mission))
                .Set("missionTargetNumbersTxt", HudText("Goal Count", mission));

            GameObject balancing = Build.Object("Balancing", canvas);
            balancing.SetActive(false);
            // The normal and lip balance panels each get their own arm as a child.
            RectTransform normal = Build.Component<RectTransform>("Balance", balancing);
            RectTransform lip = Build.Component<RectTransform>("Lip Balance", balancing);
            balancing.AddComponent<BalancingWindow>()
                .Set("defaultToActive", true).Set("windowGroup", "gameplay")
                .Set("normalBalanceUI", normal)
                .Set("normalBalanceArm", Build.Component<RectTransform>("Balance Arm", normal.gameObject))
                .Set("lipBalanceUI", lip)
                .Set("lipBalanceArm", Build.Component<RectTransform>("Lip Balance Arm", lip.gameObject));

            GameObject help = Build.Object("Contextual Help", canvas);
            help.SetActive(false);
            // A tip defaults to the Button type; Pushing and Steering pass Axis.
            ContextualHelpWindow.ContextualTip Tip(string action, ContextualHelpWindow.ContextualTipType type = ContextualHelpWindow.ContextualTipType.Button)
                => new ContextualHelpWindow.ContextualTip { inputBinding = action, inputType = type };
            var axis = ContextualHelpWindow.ContextualTipType.Axis;
            // The three prefab names must match the names of the prefabs loaded into the pool
            // below.
            help.AddComponent<ContextualHelpWindow>()
                .Set("defaultToActive", true)
                .Set("tooltipParent", Build.Object("Tips", help).transform)
                .Set("buttonPrefabName", "Button Tip")
                .Set("axisPrefabName", "Axis Tip")
                .Set("multiButtonPrefabName", "Multi Button Tip")
                .Set("pauseMenuTips", new[] { Tip("UISubmit"), Tip("UICancel") })
                .Set("stoppedTips", new[] { Tip("Pushing", axis), Tip("Ollie"), Tip("Menu") })
                .Set("rollingTips", new[] { Tip("Steering", axis), Tip("Ollie"), Tip("Grind") })
                .Set("vertTips", new[] { Tip("Ollie"), Tip("Transfer") })
                .Set("inAirTips", new[] { Tip("Flip"), Tip("Grab"), Tip("Grind") })
                .Set("inAirVertUpTips", new[] { Tip("Flip"), Tip("Transfer") })
                .Set("inAirVertDownTips", new[] { Tip("Grind") })
                .Set("bailedTips", new[] { Tip("Ollie"), Tip("Reset") });

            // The loop builds six prefabs, each tip name plain and with " Small", such as "Axis
            // Tip" and "Axis Tip Small". Each has one label and one image child, and no
            // separators.
            SpawnPool pool = Build.Component<SpawnPool>("Contextual Help Pool", canvas);
            pool.poolName = "Contextual Help Pool";
            foreach (string tip in new[] { "Button Tip", "Axis Tip", "Multi Button Tip" })
            {
                foreach (string size in new[] { "", " Small" })
                {
                    GameObject prefab = Engine.NewPrefab(tip + size);
                    BindingToMultiButtonGraphic glyphs = prefab.AddComponent<BindingToMultiButtonGraphic>();
                    GameObject label = Engine.NewPrefab("Label");
                    GameObject glyph = Engine.NewPrefab("Glyph");
                    label.transform.SetParent(prefab.transform, false);
                    glyph.transform.SetParent(prefab.transform, false);
                    glyphs.buttonLabels = new[] { label.AddComponent<TextMeshProUGUI>() };
                    glyphs.buttonImages = new[] { glyph.AddComponent<Image>() };
                    glyphs.buttonSeparators = new Image[0];
                    pool.prefabList.Add(prefab.transform);
                }
            }
        }

        /// <summary>
        /// The English lines of the HUD's texts (level localization data): the tricks' and the
        /// gap's names and the session score line; other terms still show themselves.
        /// </summary>
        static void HudTerms()
        {
            // A translation equal to the key itself counts as missing. Any other result means the
            // terms are already present, and nothing is added.
            if (I2.Loc.LocalizationManager.GetTranslation("score_session") != "score_session")
            {
                return;
            }
            // Gap keys lowercase the name but keep its spaces: "gaps_kickflip gap" maps to
            // "Kickflip Gap".
            var terms = new System.Collections.Generic.Dictionary<string, string>
            {
                ["score_session"] = "Session: {0}",
                ["gaps_points_refreshed"] = "points refreshed",
                ["gaps_" + RugGap.ToLowerInvariant()] = RugGap,
                ["gaps_" + FlipGap.ToLowerInvariant()] = FlipGap,
                ["gaps_" + RailGap.ToLowerInvariant()] = RailGap,
            };
            foreach (Trick trick in TricksInLevel.Tricks)
            {
                // For example, LocID "Lip_Nose_Stall" gives key "tricks_lip_nose_stall" with the
                // text "Lip Nose Stall".
                terms["tricks_" + trick.LocID.ToLowerInvariant()] = trick.Name;
            }
            // All terms are added together under the "English" language.
            I2.Loc.LocalizationManager.AddSource(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
            {
                ["English"] = terms,
            });
        }

        static TMP_Text HudText(string name, GameObject parent)
        {
            // The TextMeshProUGUI is returned as TMP_Text, the type the window fields are given.
            return Build.Component<TextMeshProUGUI>(name, parent);
        }
    }
}
