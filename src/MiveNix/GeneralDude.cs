/*
 * Holds several unrelated Unity helpers: a static text rewriter driven by a word table and a
 * volume level, a UI sprite animator, a skinned-mesh swapper that rebinds bones by name, a trigger
 * that remembers what was recently inside it, and an on-screen log console that builds itself.
 * ToDude splits the input on spaces and splits one trailing punctuation mark off each word into
 * its own token. It then swaps table words whose tier fits the volume, rewrites remaining 'd'
 * words at volume 11, and rejoins the tokens. The word table and the console instance are static
 * state, each created lazily on first use.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MiveNix
{
	
	public static class Dudinator1999
	{
        /// <summary>
        /// Maps a lowercase word or punctuation token to its replacements, listed in rising
        /// startingVolume order; the selection loop in ToDude depends on that order because it
        /// stops at the first entry above the wanted volume.
        /// </summary>
        static Dictionary<string, List<Duderism>> myDictionary;

		// Builds the word table. ToDude calls this itself if it hasn't run yet.
		public static void Initialize()
		{
			// Each call replaces the whole table, and Dictionary.Add throws on a repeated key, so
			// every key may appear only once below.
			myDictionary = new Dictionary<string, List<Duderism>>();

			myDictionary.Add("he", new List<Duderism> { new Duderism(1, "the dude") });
			myDictionary.Add("she", new List<Duderism> { new Duderism(1, "the dude") });
			myDictionary.Add("it", new List<Duderism> { new Duderism(5, "the dude") });

			myDictionary.Add("his", new List<Duderism> { new Duderism(3, "dude's") });
			myDictionary.Add("her", new List<Duderism> { new Duderism(3, "dude's") });
			myDictionary.Add("its", new List<Duderism> { new Duderism(3, "the dude's") });
			myDictionary.Add("it's", new List<Duderism> { new Duderism(3, "dude's") });

			myDictionary.Add("guys", new List<Duderism> { new Duderism(8, "dudes") });
			myDictionary.Add("girls", new List<Duderism> { new Duderism(8, "dudes") });
			myDictionary.Add("people", new List<Duderism> { new Duderism(8, "dudes") });
			myDictionary.Add("totally", new List<Duderism> { new Duderism(2, "totes") });

			myDictionary.Add("dog", new List<Duderism> { new Duderism(3, "good dude") });
			myDictionary.Add("dogs", new List<Duderism> { new Duderism(3, "good dudes") });

			myDictionary.Add("cat", new List<Duderism> { new Duderism(3, "li'l dude") });
			myDictionary.Add("cats", new List<Duderism> { new Duderism(3, "li'l dudes") });

			// Three tiers: volume 4 or 5 gives "radical", 6 to 8 "tubular", 9 and up "gnarly"; at
			// volume 7 the loop keeps index 1 and breaks at the 9.
			myDictionary.Add("cool", new List<Duderism> { new Duderism(4, "radical"), new Duderism(6, "tubular"), new Duderism(9, "gnarly") });
			myDictionary.Add("great", new List<Duderism> { new Duderism(4, "radical"), new Duderism(6, "tubular"), new Duderism(9, "gnarly") });
			myDictionary.Add("amazing", new List<Duderism> { new Duderism(4, "radical"), new Duderism(6, "tubular"), new Duderism(9, "gnarly") });
			myDictionary.Add("awesome", new List<Duderism> { new Duderism(4, "radical"), new Duderism(6, "tubular"), new Duderism(9, "gnarly") });
			myDictionary.Add("crazy", new List<Duderism> { new Duderism(4, "radical"), new Duderism(6, "tubular"), new Duderism(9, "gnarly") });

			// These keys match the tokens split off at the end of words, and they are joined
			// without a leading space, so at volume 5 "Hi." becomes "Hi, dude.".
			myDictionary.Add(".", new List<Duderism> { new Duderism(5, ", dude.") });
			myDictionary.Add("?", new List<Duderism> { new Duderism(5, ", dude?") });
			myDictionary.Add("!", new List<Duderism> { new Duderism(11, " *air guitar solo*") });

			myDictionary.Add("if", new List<Duderism> { new Duderism(10, "if, like,") });
			myDictionary.Add("or", new List<Duderism> { new Duderism(10, "or, like,") });
			myDictionary.Add("and", new List<Duderism> { new Duderism(10, "and, like,") });
		}

		public static string ToDude(string inputString)
        {
			// At volume 2 only the tier-1 and tier-2 entries apply: "he" and "she" become "the
			// dude", and "totally" becomes "totes".
			return ToDude(inputString, 2);
        }

        /// <summary>
        /// ',', ':' and ';' are split off too but have no table entries, so they pass through
        /// unchanged and are still rejoined without a space before them.
        /// </summary>
        private static bool IsPunctuation(char inChar)
        {
            return (inChar == '.' || inChar == ',' || inChar == '?' || inChar == '!' || inChar == ':' || inChar == ';');
        }

        public static string ToDude(string inputString, byte wantedVolume)
		{
			if (myDictionary == null)
            {
				Initialize();
            }

			List<string> allWords = new List<string>();
			List<int> punctuationOnlyIndexes = new List<int>();

			// This separates punctionation from words.
			allWords = inputString.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            // Only one trailing mark is split per word: "What?!" becomes "What?" and "!". The i++
            // skips the inserted token, and later inserts land at higher indexes, so earlier
            // recorded indexes stay valid.
            for (int i = 0; i < allWords.Count(); i++)
            {
                if (IsPunctuation(allWords[i][allWords[i].Length - 1]))
                {
                    char punct = allWords[i][allWords[i].Length - 1];
                    allWords[i] = allWords[i].Remove(allWords[i].Length - 1, 1);
                    allWords.Insert(i + 1, punct.ToString());
                    punctuationOnlyIndexes.Add(i+1);
					i++;
                }
            }

			// Records which tokens came from the table so the volume-11 pass leaves them alone;
			// otherwise "dudes" would be rewritten again.
			List<bool> changed = new List<bool>();
			for (int i = 0; i < allWords.Count(); i++)
			{
				changed.Add(false);
				// Only the first letter's case is kept: every token is lowercased and just its
				// first letter is raised again, so "NASA" comes out "Nasa".
				bool wasUpper = allWords[i].Length > 0 && char.IsUpper(allWords[i][0]);
				allWords[i] = allWords[i].ToLower();
				if (myDictionary.ContainsKey(allWords[i]))
				{
					// Ends as the index of the last tier whose startingVolume is at or below
					// wantedVolume; -1 means the volume is under every tier and the word is kept.
					int highestBelow = -1;
                    for (int j = 0; j < myDictionary[allWords[i]].Count; j++)
                    {
                        if (wantedVolume < myDictionary[allWords[i]][j].startingVolume)
                        {
                            break;
                        }

                        highestBelow = j;
                    }

                    if (highestBelow > -1)
                    {
                        changed[i] = true;
                        // A single string is used as it is; with several, one is picked at random.
                        if (myDictionary[allWords[i]][highestBelow].duded.Count() == 1)
						{
							allWords[i] = myDictionary[allWords[i]][highestBelow].duded[0];
						}
						else
						{
							System.Random alsoRan = new System.Random();
							allWords[i] = myDictionary[allWords[i]][highestBelow].duded[alsoRan.Next(myDictionary[allWords[i]][0].duded.Count())];
						}
					}

				}

				if (wasUpper) // keep capitalization!
				{
					// Runs on replacements too, so "He" becomes "The dude".
					allWords[i] = char.ToUpper(allWords[i][0]) + allWords[i].Substring(1);
				}
			}

			// this part duds up words that contain 'dude' within them.
			if (wantedVolume == 11)
			{
				for (int i = 0; i < allWords.Count(); i++)
				{
					// Only unreplaced words with a lowercase 'd' that is not their last letter
					// qualify; a capital 'D' is not matched, so "Door" stays as it is.
					if (!changed[i] && allWords[i].Contains('d') && allWords[i].IndexOf('d') != allWords[i].Length - 1)
					{
						int idxForD = allWords[i].IndexOf('d');
						// Finds the first 's', 'c' or 'r' after the 'd'. With none, the word is
						// cut after the 'd' and "ude" is added ("index" becomes "indude"). With
						// one followed by 'e' and not near the end, that pair is dropped
						// ("address" becomes "adudess"). Otherwise the tail from that letter is
						// kept ("under" becomes "unduder").
						int idxForNext = allWords[i].IndexOfAny(new char[] { 's', 'c', 'r' }, idxForD + 1);
						if (idxForNext == -1)
						{
							allWords[i] = allWords[i].Substring(0,idxForD + 1) + "ude";
						}
						else if (idxForNext < allWords[i].Length - 2 && allWords[i][idxForNext + 1] == 'e')
						{
							allWords[i] = allWords[i].Substring(0, idxForD + 1) + "ude" + allWords[i].Substring(idxForNext + 2);
						}
						else
						{
							allWords[i] = allWords[i].Substring(0, idxForD + 1) + "ude" + allWords[i].Substring(idxForNext);
						}
					}
				}
			}

			// combines all the separated characters
			string outString = "";
			for (int i = 0; i < allWords.Count(); i++)
			{
				// Tokens are separated by one space, except the first token and split-off
				// punctuation, which attach to the word before them.
				if (i > 0 && !punctuationOnlyIndexes.Contains(i)) // we can just skip putting spaces in punctuation
				{
					outString += " ";
				}
				outString += allWords[i];
			}

			return outString;

		}
	}

    /// <summary>
    /// Shows animSprites in turn on displayImage at animFPS frames per second, using real or scaled
    /// time.
    /// </summary>
    public class ImageAnimation : MonoBehaviour
    {
        public UnityEngine.UI.Image displayImage;
        public Sprite[] animSprites;
        public int animFPS = 6;
        public bool unscaledTime = true;
        public bool dontSkipFrames = true;
        public bool loop = true;
        public bool randomStartFrame = false;
        public bool destroyOnEnd = false;

        /// <summary>
        /// Index of the next sprite to show; Start displays it once, so the first tick shows the
        /// start frame again before moving on.
        /// </summary>
        private int frameIndex = 0;
        private float accruedTime = 0f;

        void Start()
        {
            if (displayImage == null || animSprites == null || animSprites.Length == 0)
            {
                return;
            }

            if (randomStartFrame)
            {
                frameIndex = UnityEngine.Random.Range(0, animSprites.Length);
            }

            displayImage.sprite = animSprites[frameIndex];
        }

        void Update()
        {
            if (displayImage == null || animSprites == null || animSprites.Length == 0)
            {
                return;
            }

            if (!loop && frameIndex == animSprites.Length)
            {
                return;
            }

            if (unscaledTime)
            {
                accruedTime += UnityEngine.Time.unscaledDeltaTime;
            }
            else
            {
                accruedTime += UnityEngine.Time.deltaTime;
            }

            // One sprite per 1/animFPS seconds. At 6 fps a 0.4 s hitch advances two frames by
            // default, or one with dontSkipFrames, since the % then drops the leftover 0.2333 to
            // 0.0667. An animFPS of 0 makes the period infinite, so no frame advances.
            while (accruedTime >= (1f/(float)animFPS))
            {
                accruedTime -= (1f / (float)animFPS);
                if (dontSkipFrames)
                {
                    accruedTime %= 1f / (float)animFPS;
                }

                displayImage.sprite = animSprites[frameIndex];
                frameIndex++;
                if (frameIndex >= animSprites.Length)
                {
                    if (loop)
                    {
                        frameIndex = 0;
                    }
                    else
                    {
                        frameIndex = animSprites.Length-1;
                    }

                    // Fires on every wrap, looping or not; Unity defers Destroy until the end of
                    // the frame, so this Update finishes first.
                    if (destroyOnEnd)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

	public class MeshTools
    {
        /// <summary>
        /// Needs a SkinnedMeshRenderer somewhere under the parent. Source bones are matched by name
        /// against every descendant, inactive ones included; a name with no match leaves a null
        /// bone slot, and a repeated name binds the first one found.
        /// </summary>
        public static void ChangeSkinnedMeshInto(Transform meshParentToChange, SkinnedMeshRenderer changeIntoMeshRenderer)
        {
            SkinnedMeshRenderer foundMesh = meshParentToChange.GetComponentInChildren<SkinnedMeshRenderer>();
            foundMesh.sharedMesh = changeIntoMeshRenderer.sharedMesh;
            foundMesh.sharedMaterials = changeIntoMeshRenderer.sharedMaterials;
            Transform[] allBones = meshParentToChange.GetComponentsInChildren<Transform>(true);

            Transform[] foundBones = new Transform[changeIntoMeshRenderer.bones.Length];
            for (int boneOrder = 0; boneOrder < changeIntoMeshRenderer.bones.Length; boneOrder++)
            {
                foundBones[boneOrder] = System.Array.Find(allBones, c => c.name == changeIntoMeshRenderer.bones[boneOrder].name);
            }

            foundMesh.bones = foundBones;
        }
    }

    /// <summary>
    /// Counts as blocked while any object has been seen inside within the last
    /// LastSeenInsideTimeout seconds of level time.
    /// </summary>
    public class ReportingTrigger : MonoBehaviour
    {
        protected Dictionary<GameObject, float> lastSeenInsideUs = new Dictionary<GameObject, float>();
        /// <summary>
        /// Entries older than this are dropped in Update, so an object destroyed or disabled inside
        /// the trigger, which gets no exit call, still clears after half a second.
        /// </summary>
        protected const float LastSeenInsideTimeout = 0.5f;

        public bool IsBlocked()
        {
            if (lastSeenInsideUs.Count > 0)
            {
                return true;
            }

            return false;
        }

        protected virtual void OnEnable()
        { }

        /// <summary>
        /// No trigger callbacks arrive while disabled, so stale entries are dropped here rather
        /// than left to block after re-enabling.
        /// </summary>
        protected virtual void OnDisable()
        {
            lastSeenInsideUs.Clear();
        }

        protected virtual void Update()
        {
            for (int i = 0; i < lastSeenInsideUs.Count; i++)
            {
                var kvp = lastSeenInsideUs.ElementAt(i);
                if (Time.timeSinceLevelLoad - kvp.Value > LastSeenInsideTimeout)
                {
                    lastSeenInsideUs.Remove(kvp.Key);
                    // Steps back so the element that moved into this index after Remove is checked
                    // too.
                    i--;
                }
            }
        }

        /// <summary>
        /// Subclasses override this to skip objects; exit does not consult it, since skipped
        /// objects are never added.
        /// </summary>
        protected virtual bool ShouldIgnoreObject(GameObject newObj)
        {
            return false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other == null || other.gameObject == null || ShouldIgnoreObject(other.gameObject))
            {
                return;
            }

            // Enter and Stay both refresh the timestamp, keeping a lingering object from timing
            // out.
            if (lastSeenInsideUs.ContainsKey(other.gameObject))
            {
                lastSeenInsideUs[other.gameObject] = Time.timeSinceLevelLoad;
            }
            else
            {
                lastSeenInsideUs.Add(other.gameObject, Time.timeSinceLevelLoad);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other == null || other.gameObject == null || ShouldIgnoreObject(other.gameObject))
            {
                return;
            }

            if (lastSeenInsideUs.ContainsKey(other.gameObject))
            {
                lastSeenInsideUs[other.gameObject] = Time.timeSinceLevelLoad;
            }
            else
            {
                lastSeenInsideUs.Add(other.gameObject, Time.timeSinceLevelLoad);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other == null || other.gameObject == null)
            {
                return;
            }

            if (lastSeenInsideUs.ContainsKey(other.gameObject))
            {
                lastSeenInsideUs.Remove(other.gameObject);
            }
        }
    }

    // An on-screen text console that creates itself on first use. Use Throwup.Log() to print stuff!
    // Lines logged in an earlier frame are cleared by the next Log. Call Throwup.Flush() to clear the console.
    public class Throwup : MonoBehaviour
	{
		/// <summary>
		/// Unity's overloaded == makes a destroyed instance compare as null, so after a scene
		/// unload the getter builds a fresh console.
		/// </summary>
		protected static Throwup _singleton = null;
		public static Throwup Singleton
		{
			get
			{
				if (_singleton == null)
				{
					GameObject glob = new GameObject("Throwup");
					_singleton = glob.AddComponent<Throwup>();
					Canvas cv = glob.AddComponent<Canvas>();
					cv.sortingOrder = 100;
					cv.renderMode = RenderMode.ScreenSpaceOverlay;
					_singleton.ourCanvas = cv;
					UnityEngine.UI.CanvasScaler cs = glob.AddComponent<UnityEngine.UI.CanvasScaler>();
					cs.referenceResolution = new Vector2(1920, 1080);
					cs.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
					cs.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
					// A value of 1 scales the UI by screen height alone against the 1080
					// reference.
					cs.matchWidthOrHeight = 1;
					cs.referencePixelsPerUnit = 100f;

					GameObject cunsoleObj = new GameObject("Console Blob");
					cunsoleObj.transform.SetParent(glob.transform);

					RectTransform rt = cunsoleObj.AddComponent<RectTransform>();
					// Anchor and pivot at the top-right corner, so text grows left and down from
					// that corner.
					rt.anchorMin = new Vector2(1, 1);
					rt.anchorMax = new Vector2(1, 1);
					rt.pivot = new Vector2(1, 1);
					rt.position = new Vector3(0, 0, 0);
					rt.anchoredPosition = new Vector2(0, 0);
					UnityEngine.UI.Text cunsole = cunsoleObj.AddComponent<UnityEngine.UI.Text>();
					cunsole.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
					cunsole.horizontalOverflow = HorizontalWrapMode.Overflow;
					cunsole.verticalOverflow = VerticalWrapMode.Overflow;
					cunsole.fontSize = 20;
					cunsole.alignment = TextAnchor.UpperRight;
					_singleton.ourConsole = cunsole;
				}

				return _singleton;
			}
		}

		/// <summary>
		/// Reports whether the console is built without creating it, unlike Singleton.
		/// </summary>
		public static bool Exists
		{
			get
			{
				if (_singleton == null)
				{
					return false;
				}

				return true;
			}
		}

		private Canvas ourCanvas;
		private UnityEngine.UI.Text ourConsole;


		/// <summary>
		/// Set back to true in every LateUpdate, so the first Log of a frame wipes the previous
		/// frame's text while further Logs in the same frame add to it.
		/// </summary>
		private bool nextLineClears = true;
		private void LateUpdate()
		{
			nextLineClears = true;
		}

		public static void Flush()
		{
			if (Singleton == null)
			{
				return;
			}

			_singleton.ourConsole.text = "";
		}

		public static void Log(string log)
		{
			if (Singleton == null)
			{
				return;
			}

			if (_singleton.nextLineClears)
			{
				Flush();
				_singleton.nextLineClears = false;
			}

			_singleton.ourConsole.text += log;
			// Adds a newline unless the text already ends in one, so a null or empty log still
			// adds a blank line.
			if (string.IsNullOrEmpty(log) || log[log.Length-1] != '\n')
			{
				_singleton.ourConsole.text += "\n";
			}
		}
	}
}
