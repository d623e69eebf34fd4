/*
 * Drives the global Time.timeScale and provides shared physics helpers. Each frame, Update starts
 * from the options base speed times the console value. It then lowers that for a full-screen UI or
 * for the slowest active temporary window. When the target moves, it tweens Time.timeScale there
 * over timescaleBlendTime. Objects can register an exclusion so that GetDeltaTimeFor and its
 * siblings give them a faster clock than the global one. The class also computes launch velocities
 * for arcs and sends messages to nearby colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Rewired;
using ReflexCLI.Attributes;

using Skatebirb.Util;

namespace Skatebirb.Managers
{
    [ConsoleCommandClassCustomizer("Physics")]
    public class PhysicsManager : MonoBehaviour
    {
        /// <summary>
        /// The last instance to run Awake. Most static methods return a neutral value (1,
        /// Time.deltaTime, or nothing done) when it is null.
        /// </summary>
        static PhysicsManager singleton;
        /// <summary>
        /// A queued slow-down. It waits delayRemaining in scaled time, then holds timescale for
        /// timeRemaining in real time, and is dropped once that runs out.
        /// </summary>
        private class TimescaleWindow
        {
            public float delayRemaining;
            public float timeRemaining;
            public float timescale = 1.0f;
        }

        const float MinTimescale = 0.01f; //NEVER go below this timescale!

        public float fullscreenUITimescale = 0.01f;

        public float timescaleBlendTime = 0.1f;

        /// <summary>
        /// Recomputed by Update once the game is active, and compared against
        /// lastTimescaleTweenedTo to decide whether a new tween starts.
        /// </summary>
        protected float targetTimescale = 1.0f;

        /// <summary>
        /// Set by the console command, and multiplied with the options base speed in Update.
        /// </summary>
        private float consoleTimescale = 1.0f;

        List<TimescaleWindow> timescaleStack = new List<TimescaleWindow>();
        /// <summary>
        /// Per-object minimum scale in the range 0..1, applied by the GetDeltaTime and GetTimescale
        /// helpers.
        /// </summary>
        Dictionary<GameObject, float> timescaleExclusions = new Dictionary<GameObject, float>();


        /// <summary>
        /// Exposed read-only. ThrowVelocityToPoint uses Physics.gravity, not this value.
        /// </summary>
        static float characterGravity = -20f;
        static float characterTerminalVelocity = 20f;


        public static float CharacterGravity
        {
            get
            {
                return characterGravity;
            }
        }
        
        public static float CharacterTerminalVelocity
        {
            get
            {
                return characterTerminalVelocity;
            }
        }
        

        protected DG.Tweening.Tweener timescaleTween;
        /// <summary>
        /// End value of the current or last tween, used as the start of the next one.
        /// </summary>
        protected float lastTimescaleTweenedTo = 1.0f;

        /// <summary>
        /// Setter handed to DOTween so the tween writes straight into Time.timeScale.
        /// </summary>
        public void TweenSetTimescale(float newVal)
        {
            Time.timeScale = newVal;
        }

        public LayerMask defaultYellLayers;

        public static LayerMask DefaultYellLayers
        {
            get
            {
                // With no instance this returns an empty mask, which matches no layers.
                if(singleton == null)
                {
                    return 0;
                }

                return singleton.defaultYellLayers;
            }
        }

        public static LayerMask SkateZoneLayers
        {
            get
            {
                return LayerMask.GetMask("Skate Zones");
            }
        }


        private void Awake()
        {
            if (singleton != null)
            {
                Debug.LogError("You have multiple PhysicsManagers in the scene. Knock that crap off, or shit gunna get weird.");
            }
            singleton = this;
        }

        private void Start()
        {
            SetTimescale(OptionsManager.BaseGameSpeed, true);
        }

        private void Update()
        {
            if(ImportantStuff.PlayerSkateboard == null)
            {
                return; //Wait until the game is active
            }
            // Example: base speed 1 and console 0.5 give 0.5; a console value of 0 gives 0.01
            // because of the floor.
            targetTimescale = Mathf.Max(OptionsManager.BaseGameSpeed * consoleTimescale, MinTimescale);

            // A blurred full-screen UI replaces the target outright, but the windows below can
            // still lower it further.
            if (UIManager.ShouldBlurBehindUI())
            {
                targetTimescale = fullscreenUITimescale;
            }

            for (int i = 0; i < timescaleStack.Count; i++)
            {
                var win = timescaleStack[i];
                // The delay counts down in scaled time, so it stretches while the game is slowed;
                // the hold counts down in unscaled time.
                if(win.delayRemaining > 0f)
                {
                    win.delayRemaining -= Time.deltaTime;
                }
                if (win.delayRemaining <= 0f)
                {
                    if (win.timeRemaining > 0)
                    {
                        win.timeRemaining -= Time.unscaledDeltaTime;
                    }
                    if (win.timeRemaining > 0)
                    {
                        // Only the lowest active window matters, and windows never raise the scale
                        // above the base target.
                        if (win.timescale < targetTimescale)
                        {
                            targetTimescale = Mathf.Max(win.timescale, MinTimescale);
                        }
                    }
                    else
                    {
                        // Stepping i back keeps the loop from skipping the item that shifted into
                        // this slot.
                        timescaleStack.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (MathHelper.IsNear(targetTimescale, lastTimescaleTweenedTo) == false)
            {
                // Finishing the old tween, then snapping to its end value, gives the new tween a
                // known starting point.
                if (timescaleTween != null && timescaleTween.IsComplete() == false)
                {
                    timescaleTween.Complete();
                }
                TweenSetTimescale(lastTimescaleTweenedTo);

                // SetUpdate(true) runs the tween on unscaled time, so it still finishes in
                // timescaleBlendTime seconds while the game runs at 0.01.
                timescaleTween = DOTween.To(TweenSetTimescale, lastTimescaleTweenedTo, targetTimescale, timescaleBlendTime).SetUpdate(true);
                timescaleTween.timeScale = 1f;
                // Clears the reference once DOTween kills the tween, so the next check does not
                // touch a finished tween.
                timescaleTween.OnKill(delegate () { timescaleTween = null; });

                lastTimescaleTweenedTo = targetTimescale;
            }


        }

        /// <summary>
        /// Completing the tween on destroy leaves Time.timeScale at the tween's end value rather
        /// than partway there.
        /// </summary>
        private void OnDestroy()
        {
            if (timescaleTween != null)
            {
                timescaleTween.Complete();
                timescaleTween = null;
            }
        }

        /// <summary>
        /// Returns the object's frame time: real frame time multiplied by the larger of the global
        /// scale and the object's exclusion. Example: a global scale of 0.01 with exclusion 1 gives
        /// the full real delta, and exclusion 0.5 gives half. An object with no entry gets normal
        /// scaled time, floored at 0.01.
        /// </summary>
        public static float GetDeltaTimeFor(GameObject forObject)
        {
            if (singleton == null)
            {
                return Time.deltaTime;
            }

            float minExclus = MinTimescale;

            if (singleton.timescaleExclusions.ContainsKey(forObject))
            {
                minExclus = Mathf.Max(singleton.timescaleExclusions[forObject], MinTimescale); //Sanity check
            }

            return Time.unscaledDeltaTime * Mathf.Max(Time.timeScale, minExclus);
        }

        /// <summary>
        /// Returns a multiplier to apply to Time.deltaTime for this object. Example: a global scale
        /// of 0.1 with exclusion 1 gives (1/0.1)*1 = 10. With no exclusion the result is 1 unless
        /// the scale is below 0.01.
        /// </summary>
        public static float GetDeltaTimeFactorFor(GameObject forObject)
        {
            if (singleton == null)
            {
                return 1f;
            }

            float minExclus = MinTimescale;

            if (singleton.timescaleExclusions.ContainsKey(forObject))
            {
                minExclus = Mathf.Max(singleton.timescaleExclusions[forObject], MinTimescale); //Sanity check
            }
            return (1f / Time.timeScale) * Mathf.Max(Time.timeScale, minExclus);
        }

        /// <summary>
        /// Effective scale for the object, using the same max as the two methods above.
        /// </summary>
        public static float GetTimescaleFor(GameObject forObject)
        {
            if (singleton == null)
            {
                return 1f;
            }

            float minExclus = MinTimescale;

            if (singleton.timescaleExclusions.ContainsKey(forObject))
            {
                minExclus = Mathf.Max(singleton.timescaleExclusions[forObject], MinTimescale); //Sanity check
            }

            return Mathf.Max(Time.timeScale, minExclus);
        }

        public static void AddTimescaleExclusion(GameObject forObject, float relativeToRealtime = 1.0f)
        {
            if (singleton == null)
            {
                return;
            }

            // Clamped to 0..1, so an excluded object can run slower than real time or at real
            // time, but never faster.
            relativeToRealtime = Mathf.Clamp(relativeToRealtime, 0f, 1f); //Sanity check

            if (singleton.timescaleExclusions.ContainsKey(forObject))
            {
                singleton.timescaleExclusions[forObject] = relativeToRealtime;
                return;
            }

            singleton.timescaleExclusions.Add(forObject, relativeToRealtime);
            return;
        }


        public static void RemoveTimescaleExclusion(GameObject forObject)
        {
            if (singleton == null)
            {
                return;
            }

            if (singleton.timescaleExclusions.ContainsKey(forObject))
            {
                singleton.timescaleExclusions.Remove(forObject);
            }
        }

        public static float GetTimescale()
        {
            if (singleton == null)
            {
                return 1f;
            }

            return Time.timeScale;
        }

        /// <summary>
        /// Scales the request by the options base speed and applies the floor. With immediate set,
        /// it completes any tween and writes Time.timeScale at once; otherwise it only sets the
        /// target.
        /// </summary>
        public static void SetTimescale(float newTimescale, bool immediate = false)
        {
            if(singleton == null)
            {
                return;
            }

            newTimescale = Mathf.Max(newTimescale * OptionsManager.BaseGameSpeed, MinTimescale); //GetTimescaleFor does a sanity check on base manager level

            singleton.targetTimescale = newTimescale;

            if (immediate)
            {
                if(singleton.timescaleTween != null && singleton.timescaleTween.IsComplete() == false)
                {
                    singleton.timescaleTween.Complete();
                }
                singleton.timescaleTween = null;
                
                singleton.lastTimescaleTweenedTo = newTimescale;
                singleton.TweenSetTimescale(newTimescale);

            }
        }

        /// <summary>
        /// Example: AddTemporaryTimescale(0.2, 1, 0.5) at base speed 1 waits half a second of game
        /// time, then holds 0.2 for one real second, unless a lower window or the UI is already
        /// pulling the scale lower.
        /// </summary>
        public static void AddTemporaryTimescale(float newTimescale, float length, float delay = 0f)
        {
            if(singleton == null)
            {
                return;
            }

            var ts = new TimescaleWindow();
            ts.timescale = Mathf.Max(newTimescale * OptionsManager.BaseGameSpeed, MinTimescale);
            ts.timeRemaining = length;
            ts.delayRemaining = delay;
            singleton.timescaleStack.Add(ts);
        }


        /// <summary>
        /// Aims along the flat direction to the target, tilted up by inclinationAngle, and takes
        /// the speed from v² = g·d² / (2·cos²θ·(d·tanθ − h)) using Physics.gravity. Example: 45°, d
        /// = 10, h = 0 and g = 9.81 give v² = 98.1, so v is about 9.9. When d·tanθ is not above h,
        /// no finite speed results.
        /// </summary>
        public static Vector3 ThrowVelocityToPoint(Vector3 startPos, float inclinationAngle, Vector3 targetPos, float minThrowDistance)
        {


            Vector3 toTarget = targetPos - startPos;
            float height = toTarget.y;

            toTarget.y = 0;
            float distance = toTarget.magnitude;
            toTarget.Normalize();

            // Short throws are treated as minThrowDistance away, so a target closer than that is
            // overshot.
            if (distance < minThrowDistance)
            {
                distance = minThrowDistance;
            }

            Vector3 rotAxis = Vector3.Cross(Vector3.up, toTarget);
            // Rotating by −θ about Cross(up, dir) tips the flat direction upward in Unity's
            // left-handed frame.
            var directionOfThrow = Quaternion.AngleAxis(-inclinationAngle, rotAxis) * toTarget;

            float initialSpeed = Mathf.Sqrt((Mathf.Abs(Physics.gravity.y) * distance * distance) / (2 * (distance * (Mathf.Tan(inclinationAngle * Mathf.Deg2Rad)) - height) * Mathf.Cos(inclinationAngle * Mathf.Deg2Rad) * Mathf.Cos(inclinationAngle * Mathf.Deg2Rad)));

            return directionOfThrow * initialSpeed;
        }

        /// <summary>
        /// Scratch set reused by every YellMessage call, so each GameObject gets the message once
        /// even when several of its colliders are in range.
        /// </summary>
        protected Dictionary<GameObject, Collider> YellMessageAlreadyHit = new Dictionary<GameObject, Collider>();

        public static void YellMessage(string message, System.Object value, GameObject source, float radius, LayerMask layers)
        {
            if (singleton == null)
            {
                return;
            }

            // A zero mask means use the inspector default.
            if (layers == 0)
            {
                layers = singleton.defaultYellLayers;
            }

            // Triggers are included, so objects with only trigger colliders receive the message
            // too.
            Collider[] nearbyColliders = Physics.OverlapSphere(source.transform.position, radius, layers, QueryTriggerInteraction.Collide);

            singleton.YellMessageAlreadyHit.Clear();
            for (int i = 0; i < nearbyColliders.Length; i++)
            {

                if (nearbyColliders[i].gameObject == null) continue;

                GameObject reciprocateTo = nearbyColliders[i].gameObject;

                if (reciprocateTo == source.gameObject) continue;
                if (singleton.YellMessageAlreadyHit.ContainsKey(reciprocateTo)) continue;
                if (reciprocateTo.activeInHierarchy == false) continue;

                singleton.YellMessageAlreadyHit.Add(reciprocateTo, nearbyColliders[i]);
                // DontRequireReceiver lets objects without a matching method pass silently.
                reciprocateTo.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            }
        }


        /// <summary>
        /// Accepts only values from 0 to 1. The value is kept as consoleTimescale, which Update
        /// multiplies in, so 0 ends up at the 0.01 floor.
        /// </summary>
        [ConsoleCommand()]
        protected static string SetTimescale(float fVal)
        {
            if(0f <= fVal && fVal <= 1f)
            {
                if (singleton != null)
                {
                    singleton.consoleTimescale = fVal;
                }
                SetTimescale(fVal, false);
                return "New timescale set: " + fVal;
            }

            return "Invalid timescale, must be between 0.0 and 1.0";
        }


    }
}
