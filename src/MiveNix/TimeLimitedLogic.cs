using UnityEngine;

namespace MiveNix
{
    /// <summary>
    /// Runs ExecuteLogic while the parent switch is on (or always, with no switch), at most once
    /// every timeBetweenRuns seconds; deltaTime is the time since the last run.
    /// </summary>
    public abstract class TimeLimitedLogic : SwitchLogic
    {
        [Header("Timing")]
        [Tooltip("(optional) The switch that controls this logic; with none, the logic always runs")]
        public Switch parentSwitch;

        [Tooltip("The time in seconds between runs of the logic while the switch is on (0 runs it every frame)")]
        public float timeBetweenRuns = 1f;

        [Tooltip("The time in seconds before the first run (0 runs it on the first frame the switch is on)")]
        public float initialDelay;

        private float timeSinceLastRun;

        public override void Start()
        {
            base.Start();
            timeSinceLastRun = timeBetweenRuns - initialDelay;
        }

        public override void Update()
        {
            base.Update();

            // The timer keeps running while the switch is off, so flicking it never beats the
            // interval.
            timeSinceLastRun += Time.deltaTime;
            if (parentSwitch != null && !parentSwitch.SwitchState)
            {
                return;
            }

            if (timeSinceLastRun >= timeBetweenRuns)
            {
                float elapsed = timeSinceLastRun;
                timeSinceLastRun = 0f;
                ExecuteLogic(elapsed);
            }
        }

        protected virtual void ExecuteLogic(float deltaTime)
        {
        }
    }
}
