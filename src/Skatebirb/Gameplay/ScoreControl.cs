using UnityEngine;
using Rewired;
using ReflexCLI.Attributes;
using System;
using Skatebirb.SkateControl;
using System.Collections.Generic;
using Skatebirb.Managers;
using Skatebirb.Util;


namespace Skatebirb.Gameplay
{
	// brings score and combos into the player and gameplay.
	[ConsoleCommandClassCustomizer("Score")]
	public class ScoreControl : MonoBehaviour
	{
		public delegate void ScoredPointsAction(float addedPoints);
		public delegate void ComboFinishedAction(int scoreEarned);
		public delegate void ComboBrokenAction(int scoreLost);

		public event ScoredPointsAction OnScoredPoints = null;
		public event ComboFinishedAction OnComboFinished = null;
		public event ComboBrokenAction OnComboBroken = null;

		public static ScoreControl singleton
		{
			get;
			protected set;
		}

		public static int CurComboScore
		{
			get
			{
				return singleton.curComboScore;
			}
		}

		public static int CurComboMult
		{
			get
			{
				return singleton.curComboMult;
			}
		}

		public static int LastTrickScore
		{
			get
			{
				return singleton.lastTrickScore;
			}
		}

		public static float ComboTimeoutRemaining
		{
			get
			{
				return Mathf.Min(singleton.comboTimeoutRemaining / ComboTimeout, 1.0f);
			}
		}

		public static float ComboBeganAt
		{
			get
			{
				return singleton.comboTimeStart;
			}
		}

		public static int ScoreLatestCombo
		{
			get
			{
				return singleton.scoreLatestCombo;
			}
		}

		public static int ScoreSessionAccum
		{
			get
			{
				return singleton.scoreSessionAccum;
			}
		}

		private const int TrickReuseBufferSize = 40;
		private const float ScoreLossPerTrickReuse = 0.147f;
		private const float ScoreLossPerTrickReuseMin = 0.093f;
		private const float ScoreLossPerGapReuse = 0.347f;
		private const float ScoreLossPerGapReuseMin = 0.047f;
		private const float TrickMultPer180 = 0.5f;

		private const float ComboTimeout = 3.0f;
		private const float ComboForGap = 1.0f;

		private float comboTimeStart = -1.0f;

		private int curComboScore = 0; // raw internal accumulation
		private int curComboMult = 0;  // internal accumulated combo multiplier
		private int lastTrickScore = 0;
		private int comboPointsEaten = 0;

		private float comboTimeoutRemaining = 0.0f;

		private int scoreLatestCombo = 0;
		private int scoreSessionAccum = 0;

		private LinkedList<string> trickReuseBuffer = new LinkedList<string>();

		#region Unity
		/// <summary>
		/// Last ScoreControl to wake becomes the singleton; static getters read whichever that is.
		/// </summary>
		protected void Awake()
		{
			if (singleton != null)
			{
				Debug.LogError("You have multiple ScoreControl in the scene. Knock that crap off, or shit gunna get weird.");
			}

			singleton = this;
		}

		private void Update()
		{
			if (ImportantStuff.PlayerSkateboard == null)
			{
				return;
			}

			if (ImportantStuff.PlayerSkateboard.RiderBailed)
			{
				if (curComboScore > 0)
				{
					BreakCombo();
					ImportantStuff.PlayerSkateboard.Combo.ScoreHasbeenUpdated();
				}
			}
			else
			{
				bool doFinishCombo = (!ImportantStuff.PlayerSkateboard.Trick.IsPlayingTrick()) && (!ImportantStuff.PlayerSkateboard.IsOnAir);

				// update score accumulators?
				if (ImportantStuff.PlayerSkateboard.Combo.ShouldUpdateScore)
				{
					// Kept so a full recompute never shortens time already granted to the combo.
					float curCombo_timeoutRemaining = comboTimeoutRemaining;
					ClearComboAccumulators();

					// Rebuilds the whole combo from history each update; entries with a cached
					// score skip decay evaluation so reuse entries are not added twice.
					var node = ImportantStuff.PlayerSkateboard.Combo.CurComboHistory.First;
					LinkedListNode<ComboHistory.ComboEntry> nodeToTempRemove = null;
					int tempRemoveMult = 0;

					while (node != null)
					{
						// calculate points for this trick
						curComboMult += 1;

						// Zero marks an unscored entry; a real score is always at least 1 per
						// multiplier step.
						if (node.Value.lastCalculatedScore == 0)
						{
							lastTrickScore = 0; // prime it since shared codepath

							if (node.Value.theTrick != null)
							{
								comboTimeoutRemaining = ScoreTrick(node.Value, false);
							}
							else if (node.Value.theGap != null)
							{
								comboTimeoutRemaining = ScoreGap(node.Value);
							}
							
							node.Value.lastCalculatedScore = lastTrickScore;
						}
						else
						{
							lastTrickScore = node.Value.lastCalculatedScore;
							curComboScore += lastTrickScore;
						}

						// is it a trick (so we can possibly prune it later)
						if (node.Value.theTrick != null)
						{
							nodeToTempRemove = node;
							tempRemoveMult = curComboMult;
						}
						
						node = node.Next;
					}

					// temp removal of the last trick for realtime scoring
					if ((nodeToTempRemove != null) && (!MathHelper.IsNearZero(nodeToTempRemove.Value.heldTime)))
					{
						curComboScore -= nodeToTempRemove.Value.lastCalculatedScore;
						int fullComboMult = curComboMult;
						curComboMult = tempRemoveMult;
						comboTimeoutRemaining = ScoreTrick(nodeToTempRemove.Value, true);
						curComboMult = fullComboMult;
						nodeToTempRemove.Value.lastCalculatedScore = lastTrickScore;
					}

					curComboScore -= comboPointsEaten;

					comboTimeoutRemaining = Mathf.Max(curCombo_timeoutRemaining, comboTimeoutRemaining);
					if (comboTimeStart < 0.0f)
					{
						comboTimeStart = Time.timeSinceLevelLoad;
					}

					if (OnScoredPoints != null)
					{
						OnScoredPoints(lastTrickScore);
					}

					ImportantStuff.PlayerSkateboard.Combo.ScoreHasbeenUpdated(); // skip updating this time
				}

				// update timeout?
				if ((comboTimeoutRemaining > 0.0f) || (CurComboMult > 0))
				{
					// Timeout isn't active during certain motions
					if (!ImportantStuff.PlayerSkateboard.IsOnAir && !ImportantStuff.PlayerSkateboard.Trick.IsPlayingGrind() && !ImportantStuff.PlayerSkateboard.Trick.IsPlayingManual())
					{
						comboTimeoutRemaining = Mathf.Max(comboTimeoutRemaining - Time.deltaTime, 0.0f);
					}

					// deciding when to terminate a combo
					bool finishCombo = false;

					// reasons type 1: a non-flyby trick AND time ran out
					if (doFinishCombo && (comboTimeoutRemaining <= 0.0f))
					{
						finishCombo = true;
					}
					else if (ImportantStuff.PlayerSkateboard.Movement.IsTiltedUp && (!ImportantStuff.PlayerSkateboard.Trick.IsPlayingManual()))
					{
						finishCombo = true;
					}

					if (finishCombo)
					{
						FinishCombo();
					}

				}

			}
		}
		#endregion

		float ScoreTrick(ComboHistory.ComboEntry comboTrick, bool updatingHeldTrick)
		{
			if (comboTrick == null)
			{
				return 0.0f;
			}
			Trick theTrick = comboTrick.theTrick;

			if (theTrick == null)
			{
				return 0.0f;
			}

			// Must run before ScoreThing because the decay also scales the combo time granted.
			comboTrick.lastCalculatedDecay = EvaluateDecayOfThing(theTrick.Name, ScoreLossPerTrickReuse, ScoreLossPerTrickReuseMin, updatingHeldTrick);

			// calculate held trick bonus (flipbonus)
			return ScoreThing(theTrick.Name, (int)theTrick.BaseComboAndScore.y, theTrick.BaseComboAndScore.x * comboTrick.lastCalculatedDecay, comboTrick.heldTime, comboTrick.twistDegrees, comboTrick.lastCalculatedDecay);
		}

		// single function for multiple gaptypes: random, passthrough, and triggered.
		// to simplify the autoscore order, we want each gap to internally score itself so its [moment in the combo chain] can be accounted for., even if it gets 'utilized/coalesced' later.
		float ScoreGap(ComboHistory.ComboEntry comboGap)
		{
			if (comboGap == null)
			{
				return 0.0f;
			}

			MissionManager.GapGateSequence theGap = comboGap.theGap;

			if (theGap == null)
			{
				return 0.0f;
			}

			comboGap.lastCalculatedDecay = EvaluateDecayOfThing(theGap.gapName, ScoreLossPerGapReuse, ScoreLossPerGapReuseMin, false);
			float computedTimeout = ScoreThing(theGap.gapName, theGap.score, 1.0f, 0.0f, 0, comboGap.lastCalculatedDecay);

			// ensure this passes through
			if (comboGap.lastCalculatedDecay > 0.99f)
			{
				RefreshTrickReuses();
			}


			return computedTimeout;
		}

		float ScoreThing(string name, int scoreAmount, float comboAmount, float trickHeldTime, int twistDegrees, float pointTotalDecay)
		{
			// Validate inputs
			if (string.IsNullOrEmpty(name))
			{
				return 0.0f;
			}


			// combo timeout granted by the combo amount
			const float combosPerThing = 3.0f;
			float comboTimeAdded = combosPerThing * comboAmount;

			// calculate score from variables
			int netAddition = scoreAmount;


			// Zero held time or decay leaves the score unscaled instead of zeroing it.
			if (!MathHelper.IsNearZero(trickHeldTime))
			{
				netAddition = (int)(netAddition * trickHeldTime);
			}

			if (!MathHelper.IsNearZero(pointTotalDecay))
			{
				netAddition = (int)(netAddition * pointTotalDecay);
			}


			// twisting tricks get bonus
			if (twistDegrees > 0)
			{
				// Integer division: each full 180 degrees adds one base score; 359 degrees adds
				// one, 360 adds two.
				netAddition += netAddition * (twistDegrees / 180);
			}

			// every thing must at least be 1 point
			netAddition = Mathf.Max(netAddition, 1);

			// Uses the multiplier as counted so far, i.e. this entry's position.
			lastTrickScore = netAddition * CurComboMult;

			// upgrade the total score.
			curComboScore += lastTrickScore;

			return comboTimeAdded;
		}

		/// <summary>
		/// Calculates the possible score-decay for the specified string/thingname, atteched to to a given 'score loss per reuse'
		/// This function is expensive as it calculates its own decay by looking backwards at the list.
		/// </summary>
		/// <returns>The amount of decay calculated for this 'score' (generally is 1.f to signify no decay, unless re-used recently.</returns>
		/// <param name="name">Name, string, looks backwards in the built-up list for duplicates</param>
		/// <param name="scoreLossPerReuse">Score-loss of this amount*duplicates found, is subtracted from max of 1.  so '.01' for 10 duplicates would be '0.9'</param>
		/// <param name="minDecayPossible">Then clamped against this minimum amount (lowest allowable 'decay' value)</param>
		/// <param name="skipAddingReuse">Internally adds the name to the buffer list, unless you use this</param>
		float EvaluateDecayOfThing(string name, float scoreLossPerReuse, float minDecayPossible, bool skipAddingReuse)
		{
			float theScore = 1.0f;
			// First entry into an empty buffer is never decayed.
			if (!skipAddingReuse && trickReuseBuffer.Count == 0)
			{
				trickReuseBuffer.AddFirst(name);
				return theScore;
			}

			var node = trickReuseBuffer.First;
			LinkedListNode<string> whereThreadStarts = null;

			int numFound = 0;
			while (node != null)
			{
				// stringcompare here
				if (node.Value == name)
				{
					whereThreadStarts = node;
					numFound++;
				}

				node = node.Next;
			}

			// A rescore finds its own entry, added when it was first scored.
			if (skipAddingReuse && numFound > 0)
			{
				numFound--;
			}

			if (whereThreadStarts != null)
			{
				// Each earlier occurrence costs a fixed share; e.g. 3 prior tricks give 1 -
				// 3*0.147 = 0.559, floored at 0.093.
				theScore = Mathf.Max(1.0f - numFound * scoreLossPerReuse, minDecayPossible);
			}

			// add the trick to the list.
			if (!skipAddingReuse)
			{
				if (trickReuseBuffer.Count < TrickReuseBufferSize)
				{
					trickReuseBuffer.AddLast(name);
				}
				else
				{
					// When full, the oldest tail node is recycled to the front with the new name,
					// keeping the size at TrickReuseBufferSize.
					whereThreadStarts = trickReuseBuffer.Last;
					trickReuseBuffer.RemoveLast();
					whereThreadStarts.Value = name;
					trickReuseBuffer.AddFirst(whereThreadStarts);
				}
			}

			return theScore;
		}

		// Puts the combo score to zero so remaining trick score counts as normal score, 
		// tracks the accumulated score, and clears other variables.
		void FinishCombo()
		{
			scoreLatestCombo = curComboScore;
			scoreSessionAccum += curComboScore;

			if (OnComboFinished != null)
			{
				OnComboFinished(curComboScore);
			}

			ClearCombo();
		}

		// if char A from node A is found ahead in the 'future' pool of characters, erase the duplicate
		// so those tricks still get fresh, un-decayed score
		void RefreshTrickReuses()
		{
			if (trickReuseBuffer.Count == 0)
			{
				return;
			}

			var node = trickReuseBuffer.First;

			while (node != null)
			{
				if (node.Value == null)
				{
					node = node.Next;
					continue;
				}

				var child = node.Next;
				while (child != null)
				{
					if (child.Value == node.Value)
					{
						child.Value = null;
					}

					child = child.Next;
				}

				node = node.Next;
			}
		}

		// just clears
		void ClearTrickReuseBuffer()
		{
			if (trickReuseBuffer.Count == 0)
			{
				return;
			}

			var start = trickReuseBuffer.First;
			while (start != null)
			{
				start.Value = null;
				start = start.Next;
			}
		}

		// Clears the combo score accumulators
		private void ClearComboAccumulators()
		{
			curComboScore = 0;
			lastTrickScore = 0;
			curComboMult = 0;
		}

		#region STATIC API

		// removes from the combo score as if its considered used/spent for something other than score currency.
		public static void EatPointsFromCombo(int numPoints)
		{
			singleton.curComboScore -= numPoints;
			singleton.comboPointsEaten += numPoints;
		}

		/// <summary>
		/// Removes the current combo history array. Resets total combo to 0.
		/// </summary>
		public static void ClearCombo()
		{
			if (singleton == null)
			{
				return;
			}

			singleton.ClearComboAccumulators();
			singleton.ClearTrickReuseBuffer();
			ImportantStuff.PlayerSkateboard.Combo.ClearComboHistory();

			// A leftover timeout would keep the combo alive and keep the update loop running for
			// an empty combo.
			singleton.comboTimeoutRemaining = 0.0f; // super important
			singleton.comboPointsEaten = 0;
			singleton.comboTimeStart = -1.0f;

			// weird hack for resetting UI
			if (singleton.OnScoredPoints != null)
			{
				// Firing with zero lets listeners reset displayed points.
				singleton.OnScoredPoints(0);
			}
		}


		public static void BreakCombo()
		{
			if (singleton == null)
			{
				return;
			}

			int scoreLost = singleton.curComboScore;
			singleton.ClearComboAccumulators();
			singleton.ClearTrickReuseBuffer();
			ImportantStuff.PlayerSkateboard.Combo.ClearComboHistory();

			singleton.comboTimeoutRemaining = 0.0f; // super important
			singleton.comboPointsEaten = 0;
			singleton.comboTimeStart = -1.0f;

			if (singleton.OnComboBroken != null)
			{
				singleton.OnComboBroken(scoreLost);
			}

			singleton.scoreLatestCombo = 0;
		}

		/// <summary>
		/// Clears out score values without affecting session score.
		/// </summary>
		public static void ClearRecentScores()
		{
			singleton.scoreLatestCombo = 0;
			singleton.lastTrickScore = 0;
			singleton.comboTimeStart = -1;
		}

		[ConsoleCommand("")]
		public static void ClearScores()
		{
			ClearCombo();
			ClearRecentScores();

			singleton.curComboScore = 0;
			singleton.curComboMult = 0;
			singleton.scoreSessionAccum = 0;

			// Also fires OnComboBroken with zero after the session score is cleared.
			BreakCombo();
		}

		#endregion
	}

}
