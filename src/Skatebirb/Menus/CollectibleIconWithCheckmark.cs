/*
 * Shows a collectible's sprite and polls that collectible every frame, turning a checkmark on once
 * it has been collected; until SetCollectible is called, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using static Skatebirb.Gameplay.SkateCollectible;

namespace Skatebirb.Menus
{
    public class CollectibleIconWithCheckmark : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private GameObject checkmarkRef;

        [SerializeField]
        private Image iconRef;

        private Gameplay.SkateCollectible skateCollectible;

        void Update()
        {
            if (skateCollectible != null)
            {
                checkmarkRef.SetActive(skateCollectible.HasBeenCollected());
            }
        }

        public void SetCollectible(Gameplay.SkateCollectible newCollectible)
        {
            skateCollectible = newCollectible;
            if (iconRef != null)
            {
                // The sprite is set only here, while the checkmark keeps updating in Update.
                iconRef.sprite = newCollectible.GetUIRepresentation();
            }
        }
    }
}
