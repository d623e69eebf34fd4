using I2.Loc;
using MiveNix;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// A level's machinery, run by switches: a door pad in the rider's path (a region twiddler)
    /// opening a sliding door beside it and crumbling the floor past it; a bridge pad that only
    /// turns its switch on, a timed reset that turns it back off, and a drawbridge on it that
    /// puffs feathers while it is down; a ceiling fan on an auto twiddler, with an on/off logic;
    /// a row of three lamps lit in turn by a sequence, the first lit at the start, each clicking
    /// as it lights; a shelf lift that tweens up when enabled; and a sign window whose text is
    /// birbified at the player's birb level.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Where the pads lie on the rider's run (it starts at LevelStart and rolls along +z).
        /// </summary>
        public static readonly Vector3 DoorPadPosition = new Vector3(0f, 0.5f, 5f);
        public static readonly Vector3 BridgePadPosition = new Vector3(0f, 0.5f, 8f);
        public const string SignTerm = "Hey bird, the big door opens when you roll over the rug";

        static partial void LevelMachinery(string scene)
        {
            GameObject machinery = Build.Object("Machinery");

            // the door pad: the switch is on while the rider is on the pad
            Switch doorSwitch = Build.Component<Switch>("Door Switch", machinery);
            doorSwitch.gameObject.AddComponent<TwiddlerRegion>().twiddleRegion = Pad("Door Pad", machinery, DoorPadPosition);
            GameObject door = Build.Object("Sliding Door", machinery);
            door.transform.position = new Vector3(3f, 0f, 5f);
            GameObject blocker = Build.Object("Door Blocker", door);
            blocker.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 2f);
            SlidingDoorLogic doorLogic = door.AddComponent<SlidingDoorLogic>();
            doorLogic.parentSwitch = doorSwitch;
            doorLogic.slidingMeshObj = Build.Object("Door Mesh", door);
            doorLogic.hardBlockerObj = blocker;
            doorLogic.openHeightForDoor = 3f;
            doorLogic.openSpeedForDoor = 3f;

            // the floor past the door crumbles a second after the pad is pressed, back 3 s later
            CrumbleLogic crumble = doorSwitch.gameObject.AddComponent<CrumbleLogic>();
            crumble.parentSwitch = doorSwitch;
            crumble.objToCrumble = Build.Object("Crumbling Floor", machinery);
            crumble.objToCrumble.transform.position = new Vector3(3f, 0f, 7f);

            // the bridge pad turns its switch on only; the timed reset turns it off after 3 s
            Switch bridgeSwitch = Build.Component<Switch>("Bridge Switch", machinery);
            TwiddlerRegion bridgePad = bridgeSwitch.gameObject.AddComponent<TwiddlerRegion>();
            bridgePad.twiddleRegion = Pad("Bridge Pad", machinery, BridgePadPosition);
            bridgePad.onToOff = false;
            TwiddlerTimedReset reset = bridgeSwitch.gameObject.AddComponent<TwiddlerTimedReset>();
            reset.resetTime = 3f;
            reset.offToOn = false;
            reset.tickTockAudioSource = bridgeSwitch.gameObject.AddComponent<AudioSource>();
            reset.tickTockSound = new AudioClip { name = "tick tock" };
            reset.fastTickTockSound = new AudioClip { name = "fast tick tock" };
            GameObject bridge = Build.Object("Drawbridge", machinery);
            bridge.transform.position = new Vector3(-3f, 0f, 8f);
            DrawbridgeLogic bridgeLogic = bridge.AddComponent<DrawbridgeLogic>();
            bridgeLogic.leftSwitch = bridgeSwitch;
            bridgeLogic.bridgePieces = new GameObject[5];
            for (int i = 0; i < bridgeLogic.bridgePieces.Length; i++)
            {
                bridgeLogic.bridgePieces[i] = Build.Object("Bridge Piece " + (i + 1), bridge);
                bridgeLogic.bridgePieces[i].transform.localPosition = new Vector3(0f, 0f, i - 2f);
            }
            SpawnLogic feathers = bridge.AddComponent<SpawnLogic>();
            feathers.parentSwitch = bridgeSwitch;
            feathers.spawnPool = "Particles";
            feathers.spawnPrefabName = "Feather_Poof";

            // the ceiling fan turns while its auto switch is on: 1 s off, then 2 s on, 2 s off...
            Switch fanSwitch = Build.Component<Switch>("Fan Switch", machinery);
            TwiddlerAuto auto = fanSwitch.gameObject.AddComponent<TwiddlerAuto>();
            auto.timeOffset = 1f;
            auto.timeSpentOn = 2f;
            auto.timeSpentOff = 2f;
            GameObject fan = Build.Object("Ceiling Fan", machinery);
            fan.transform.position = new Vector3(0f, 4f, 2f);
            RotatorLogic rotator = fan.AddComponent<RotatorLogic>();
            rotator.parentSwitch = fanSwitch;
            rotator.objToRotate = Build.Object("Fan Blades", fan);
            rotator.speed = 180f;
            fanSwitch.gameObject.AddComponent<OnAndOffLogic>().logicSwitch = fanSwitch;

            // three lamps lit one at a time, half a second each, from the first (on at the start)
            GameObject lamps = Build.Object("Lamp Row", machinery);
            lamps.transform.position = new Vector3(-3f, 2f, 3f);
            var lampSwitches = new Switch[3];
            for (int i = 0; i < lampSwitches.Length; i++)
            {
                lampSwitches[i] = Build.Component<Switch>("Lamp Switch " + (i + 1), lamps).Set("switchState", i == 0);
                GameObject light = Build.Object("Lamp " + (i + 1), lampSwitches[i].gameObject);
                light.transform.localPosition = new Vector3(0f, 0f, i);
                light.AddComponent<Light>();
                light.AddComponent<PlaySoundOnEnable>().Set("groupName", "lamp click");
                light.SetActive(i == 0);
                EnableDisableLogic lamp = lampSwitches[i].gameObject.AddComponent<EnableDisableLogic>();
                lamp.logicSwitch = lampSwitches[i];
                lamp.oneShot = false;
                lamp.Set("switchedObj", light);
            }
            SequenceLogic sequence = lamps.AddComponent<SequenceLogic>();
            sequence.switchSet = lampSwitches;
            sequence.switchLoopTime = 1.5f;

            // the shelf lift rises 1.5 units over a second each time it is enabled
            GameObject shelf = Build.Object("Shelf", machinery);
            shelf.transform.position = new Vector3(-3f, 0f, 0f);
            GameObject lift = Build.Object("Shelf Lift", shelf);
            lift.AddComponent<TweenToPosOnEnable>()
                .Set("target", lift.transform)
                .Set("targetPos", new Vector3(0f, 1.5f, 0f))
                .Set("duration", 1f);

            // the sign: its text comes from its term after enable, so it is birbified once the
            // birb level is above zero
            GameObject sign = Build.Object("Level Sign", UICanvas.gameObject);
            sign.AddComponent<RectTransform>();
            sign.SetActive(false);
            sign.AddComponent<BasicWindow>().Set("defaultToActive", true);
            TMP_Text signText = Build.Component<TextMeshProUGUI>("Sign Text", sign);
            signText.gameObject.AddComponent<BirbifyText>().Set("monitoredTxt", signText);
            signText.gameObject.AddComponent<Localize>().Set("mTerm", SignTerm);
        }

        /// <summary>
        /// A pad on the floor: a trigger box that reports what is on it.
        /// </summary>
        static ReportingTrigger Pad(string name, GameObject parent, Vector3 position)
        {
            GameObject pad = Build.Object(name, parent);
            pad.layer = 2; // Ignore Raycast: the board's ground checks pass through it
            pad.transform.position = position;
            BoxCollider box = pad.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 1f, 1.5f);
            return pad.AddComponent<ReportingTrigger>();
        }
    }
}
