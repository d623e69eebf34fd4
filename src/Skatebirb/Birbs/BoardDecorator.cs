/*
 * Applies deck and wheel materials to a skateboard's mesh renderers by name. The names come from
 * persisted player customization when this board belongs to the player's skateboard or has
 * bePlayerDeck set, and from the serialized fields otherwise. Start calls BecomeDefaultSkateboard,
 * which resolves both names into the fields and applies them. SetDefaultDeck and
 * SetDefaultWheelSet store a new name and then apply it. ChangeDeck and ChangeWheelSet look the
 * material up through BirbFactory and put it in material slot 0 of every renderer in their array.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Birbs {
    public class BoardDecorator : MonoBehaviour {

		[SerializeField] private MeshRenderer[] boardMainMeshes;
		[SerializeField] private MeshRenderer[] boardWheelMeshes;

		private const string DefaultSlotsHeader = "skateboard_slots__";

		public enum BoardParts {
			Deck,
			WheelSet,
			NumParts
		}
		[Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")] [SerializeField] private string defaultDeck;
		public string DefaultDeck {
			get {
				// The persistence key is the slot header plus the enum name, giving
				// "skateboard_slots__Deck" here.
				if(bePlayerDeck || (Util.ImportantStuff.PlayerSkateboard != null && Util.ImportantStuff.PlayerSkateboard.OurDecorator == this)) {
					return PersistenceManager.LoadString(DefaultSlotsHeader + BoardParts.Deck.ToString());
				}
				return defaultDeck;
			}
		}
		[Tooltip("This is only used by NPCs. Players will override this value with their stored customization options.")] [SerializeField] private string defaultWheelSet;
		public string DefaultWheelSet {
			get {
				if(bePlayerDeck || (Util.ImportantStuff.PlayerSkateboard != null && Util.ImportantStuff.PlayerSkateboard.OurDecorator == this)) {
					return PersistenceManager.LoadString(DefaultSlotsHeader + BoardParts.WheelSet.ToString());
				}
				return defaultWheelSet;
			}
		}
		[Tooltip("If true, this (not actually the player's) deck will look like the deck assigned to the player.")] [SerializeField] bool bePlayerDeck;

		private Material curDeckMat;
		private Material curWheelSetMat;

		private void Start() {
			BecomeDefaultSkateboard();
		}

		public void BecomeDefaultSkateboard() {
			// This overwrites the serialized fields with the resolved names, so the player's board
			// caches its persisted choices in them.
			defaultDeck = DefaultDeck;
			defaultWheelSet = DefaultWheelSet;
			// A null or empty name skips the change, so the mesh keeps whatever material it
			// already has.
			if(!string.IsNullOrEmpty(defaultDeck)) {
				ChangeDeck(defaultDeck);
			}
			if(!string.IsNullOrEmpty(defaultWheelSet)) {
				ChangeWheelSet(defaultWheelSet);
			}
		}

		public void SetDefaultDeck(string newDeckName) {
			// Only the player's own board writes to persistence. A board with bePlayerDeck set
			// that is not the player's keeps the name in its field instead.
			if(Util.ImportantStuff.PlayerSkateboard != null && Util.ImportantStuff.PlayerSkateboard.OurDecorator == this) {
				PersistenceManager.SaveString(DefaultSlotsHeader + BoardParts.Deck.ToString(), newDeckName);
			} else {
				defaultDeck = newDeckName;
			}
			ChangeDeck(newDeckName);
		}
		public void SetDefaultWheelSet(string newWheelSetName) {
			if(Util.ImportantStuff.PlayerSkateboard != null && Util.ImportantStuff.PlayerSkateboard.OurDecorator == this) {
				PersistenceManager.SaveString(DefaultSlotsHeader + BoardParts.WheelSet.ToString(), newWheelSetName);
			} else {
				defaultWheelSet = newWheelSetName;
			}
			ChangeWheelSet(newWheelSetName);
		}

		public void ChangeDeck(string newDeckName) {
			if(string.IsNullOrEmpty(newDeckName)) {
				return;
			}

			// curDeckMat is overwritten even when the lookup returns null. In that case no
			// renderer is touched.
			curDeckMat = BirbFactory.GetBoardMain(newDeckName);
			if(curDeckMat != null) {
				foreach(MeshRenderer renderer in boardMainMeshes) {
					// Reading materials returns an array, so slot 0 is edited and the array is
					// assigned back for the change to take effect. All other slots keep their
					// materials.
					Material[] mats = renderer.materials;
					mats[0] = curDeckMat;
					renderer.materials = mats;
				}
			}
		}

		public void ChangeWheelSet(string newWheelSetName) {
			if(string.IsNullOrEmpty(newWheelSetName)) {
				return;
			}

			curWheelSetMat = BirbFactory.GetBoardWheel(newWheelSetName);
			if(curWheelSetMat != null) {
				foreach(MeshRenderer renderer in boardWheelMeshes) {
					Material[] mats = renderer.materials;
					mats[0] = curWheelSetMat;
					renderer.materials = mats;
				}
			}
		}

	}
}
