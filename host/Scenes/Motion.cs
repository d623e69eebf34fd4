using MiveNix;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The things in a level that move by themselves, away from the rider's run, and the credits
    /// camera's drift.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// A level's moving things: a toy helicopter that lifts off spinning, a cloud passing the
        /// window, a toy car rolling out from under the bed, a record turning, a lava lamp whose
        /// light pulses and whose blob bobs and bubble swells, a mobile swaying over the bed, a
        /// balloon drifting up to the ceiling, a robot vacuum going to its dock while nobody is in
        /// its room, a toy box whose jack pops out after a while and leans over, an alarm clock
        /// whose digits blink and whose ringing stops, and a TV playing a cartoon.
        /// </summary>
        static partial void LevelMotion(string scene)
        {
            GameObject motion = Build.Object("Motion");

            GameObject helicopter = Build.Object("Toy Helicopter", motion);
            helicopter.transform.position = new Vector3(6f, 0.2f, -4f);
            helicopter.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.4f);
            Rigidbody rotorBody = helicopter.AddComponent<Rigidbody>();
            rotorBody.useGravity = false;
            rotorBody.drag = 1f;
            ApplyConstantForce lift = helicopter.AddComponent<ApplyConstantForce>();
            lift.localForce = false;
            lift.rigid = rotorBody;
            lift.forcePerSecond = new Vector3(0f, 50f, 0f);
            lift.stopPushingAfter = 2f;
            ApplyConstantTorque spin = helicopter.AddComponent<ApplyConstantTorque>();
            spin.localForce = false;
            spin.rigid = rotorBody;
            spin.torquePerSecond = new Vector3(0f, 5f, 0f);

            GameObject window = Build.Object("Window", motion);
            window.transform.position = new Vector3(20f, 3f, 6f);
            Build.Component<ApplyConstantPosDrift>("Cloud", window).driftPerSec = new Vector3(0f, 0f, 0.2f);

            ApplyConstantPosDriftUntil car = Build.Component<ApplyConstantPosDriftUntil>("Toy Car", motion);
            car.transform.position = new Vector3(-14f, 0f, 14f);
            car.driftPerSec = new Vector3(0f, 0f, -1f);
            car.timeLimit = 2f;

            GameObject player = Build.Object("Record Player", motion);
            player.transform.position = new Vector3(10f, 0.5f, -6f);
            Build.Component<ApplyConstantRotation>("Record", player);

            GameObject lamp = Build.Object("Lava Lamp", motion);
            lamp.transform.position = new Vector3(-9f, 1f, -11f);
            CyclicIntensityOnLight glow = lamp.AddComponent<CyclicIntensityOnLight>();
            glow.target = lamp.AddComponent<Light>();
            glow.amplitude = 0.5f;
            ApplyCyclicPosDrift blob = Build.Component<ApplyCyclicPosDrift>("Lava Blob", lamp);
            blob.amplitude = 0.1f;
            blob.period = 0.25f;
            Build.Component<ApplyCyclicScale>("Lava Bubble", lamp);

            ApplyCyclicRot mobile = Build.Component<ApplyCyclicRot>("Bed Mobile", motion);
            mobile.transform.position = new Vector3(-15f, 2.5f, 15f);
            mobile.rotAxis = Vector3.up;
            mobile.amplitude = 30f;
            mobile.period = 0.25f;

            DriftToPos balloon = Build.Component<DriftToPos>("Balloon", motion);
            balloon.transform.position = new Vector3(5f, 1f, 3f);
            balloon.target = Build.Object("Balloon Spot", motion).transform;
            balloon.target.position = new Vector3(5f, 4f, 3f);
            balloon.minSpeed = 0.2f;
            balloon.maxSpeed = 1f;
            balloon.minSpeedDistance = 0.5f;
            balloon.maxSpeedDistance = 2f;

            MoveToTargetWhenAlone vacuum = Build.Component<MoveToTargetWhenAlone>("Robot Vacuum", motion);
            vacuum.transform.position = new Vector3(6f, 0f, 16f);
            vacuum.rigidMover = vacuum.gameObject.AddComponent<Rigidbody>();
            vacuum.rigidMover.isKinematic = true;
            vacuum.moveTarget = Build.Object("Vacuum Dock", motion).transform;
            vacuum.moveTarget.position = new Vector3(10f, 0f, 18f);
            vacuum.aloneDetector = LevelZone<ReportingTrigger>("Vacuum Room", motion, new Vector3(8f, 0.5f, 17f), new Vector3(6f, 1f, 4f), 2);
            vacuum.moveTime = 5f;

            GameObject toyBox = Build.Object("Toy Box", motion);
            toyBox.transform.position = new Vector3(6f, 0f, -8f);
            GameObject jack = Build.Object("Jack In The Box", toyBox);
            jack.SetActive(false);
            jack.AddComponent<TweenToRotOnEnable>()
                .Set("target", jack.transform)
                .Set("targetRot", new Vector3(30f, 0f, 0f))
                .Set("duration", 1f);
            toyBox.AddComponent<WaitToEnable>()
                .Set("thingToEnable", jack)
                .Set("enableDelay", 3f);

            GameObject clock = Build.Object("Alarm Clock", motion);
            clock.transform.position = new Vector3(-10f, 1f, -11f);
            clock.AddComponent<Canvas>();
            Image digits = Ui("Clock Digits", clock).AddComponent<Image>();
            digits.color = new Color(1f, 1f, 1f, 0.5f);
            CyclicAlphaOnImage blink = digits.gameObject.AddComponent<CyclicAlphaOnImage>();
            blink.target = digits;
            blink.amplitude = 0.5f;
            Build.Object("Alarm Ring", clock).AddComponent<HideAfterSeconds>().Set("secondsUntilHide", 5f);

            GameObject tv = Build.Object("TV");
            tv.transform.position = new Vector3(14f, 1f, 8f);
            tv.AddComponent<Canvas>();
            ImageAnimation cartoon = Ui("TV Screen", tv).AddComponent<ImageAnimation>();
            cartoon.displayImage = cartoon.gameObject.AddComponent<Image>();
            cartoon.animSprites = new[] { NamedSprite("cartoon_1"), NamedSprite("cartoon_2"), NamedSprite("cartoon_3") };
        }

        /// <summary>
        /// The credits' camera, looking at the birb and drifting sideways as the credits roll.
        /// </summary>
        static partial void CreditsMotion()
        {
            GameObject camera = Build.Object("Credits Camera");
            camera.transform.position = new Vector3(0f, 1f, -3f);
            camera.AddComponent<Camera>();
            camera.AddComponent<CreditsCameraPosDrift>().driftPerSec = new Vector3(0.2f, 0f, 0f);
        }
    }
}
