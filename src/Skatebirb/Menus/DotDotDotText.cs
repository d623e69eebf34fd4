using UnityEngine;
using TMPro;

namespace Skatebirb.Menus
{
    public class DotDotDotText : MonoBehaviour
    {
        [SerializeField]
        protected TMP_Text dottedTxt;

        public bool ShowDotDotDot
        {
            get
            {
                return showDotDotDot;
            }
            set
            {
                // Only real transitions act; setting the same value again leaves the text alone.
                if (showDotDotDot && !value)
                {
                    // Turning off.
                    string s = dottedTxt.text;
                    StripDotDotDot(ref s);
                    dottedTxt.text = s;
                }
                else if (!showDotDotDot && value)
                {
                    // Turning on.
                    origString = dottedTxt.text;
                    lastUpdatedString = dottedTxt.text;
                }
                showDotDotDot = value;
            }
        }
        private bool showDotDotDot = true;

        public string dotString = ".";

        public float dotDelay = 0.2f;
        public float dotSequenceDelay = 0.5f;

        public int maxDots = 3;
        public bool startDotDotDotDisabled;

        private string origString;
        private string lastUpdatedString;
        private int curNumDots;
        private float timeToNextDot;



        void Awake()
        {
            if (dottedTxt != null)
            {
                origString = dottedTxt.text;
                lastUpdatedString = dottedTxt.text;
            }

            showDotDotDot = !startDotDotDotDisabled;
        }

        void Update()
        {
            if (dottedTxt != null && showDotDotDot)
            {
                timeToNextDot -= Time.deltaTime;
                if (timeToNextDot <= 0.0f)
                {
                    // If something else replaced the text since the last tick, the new text
                    // becomes the base the dots are added to.
                    if (dottedTxt.text != lastUpdatedString)
                    {
                        // They updated the dotted text on us.
                        origString = dottedTxt.text;
                        StripDotDotDot(ref lastUpdatedString);
                    }
                    // Dots are always rebuilt from the base string, so they never accumulate past
                    // curNumDots.
                    lastUpdatedString = origString;
                    AppendDotDotDot(ref lastUpdatedString);
                    dottedTxt.text = lastUpdatedString;

                    // With maxDots 3 the cycle shows 0,1,2,3 dots 0.2 seconds apart, then holds
                    // three dots for 0.5 seconds before starting over.
                    if (curNumDots >= maxDots)
                    {
                        timeToNextDot = dotSequenceDelay;
                        curNumDots = 0;
                    }
                    else
                    {
                        timeToNextDot = dotDelay;
                        ++curNumDots;
                    }
                }
            }
        }

        //  Very simple ellipsis remover.
        public bool StripDotDotDot(ref string stringToModify)
        {
            // Removes every occurrence of dotString that isn't followed by more text, including
            // dots inside the text, not only trailing ones. Split always returns at least one
            // element, so this returns true for any non-null string.
            string[] result = stringToModify.Split(new string[] { dotString }, System.StringSplitOptions.None);

            if (result.Length > 0)
            {
                stringToModify = result[0];
                for (int resultLoop = 1; resultLoop < result.Length; ++resultLoop)
                {
                    if (result[resultLoop].Length > 0)
                    {
                        stringToModify += dotString + result[resultLoop];
                    }
                }
                return true;
            }
            return false;
        }

        public void AppendDotDotDot(ref string stringToModify)
        {
            for (int i = 0; i < curNumDots; ++i)
            {
                stringToModify += dotString;
            }
        }
    }
}
