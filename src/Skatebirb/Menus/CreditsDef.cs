/*
 * Serializable description of one credits block, where type picks how contents is laid out and
 * desiredHeight gives a line count for the types that need one.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    [System.Serializable]
    public class CreditsDef
    {
        public enum BlockType
        {
            Empty,
            Localized,
            Header,
            NamesAndTitles,
            LongGroup,
            MixedText,
            TripleMixedText,

            NumTypes
        }

        public BlockType type;
        [TextArea]
        public string contents;
        [Tooltip("(optional) if the block type requires a height in number of lines, this provides it")]
        public int desiredHeight = 1;
    }
}
