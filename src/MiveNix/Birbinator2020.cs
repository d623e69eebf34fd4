/*
 * Rewrites plain English text into a playful "birb" dialect, scaled by a volume number. A lazily
 * built static table maps words and punctuation marks to replacement entries, and each entry is
 * tagged with the lowest volume at which it applies. ToBirb splits the input on spaces and splits
 * one trailing punctuation mark off each word. It swaps each token for the table entry with the
 * highest starting volume that does not exceed the requested volume. At volume 8 it then runs
 * suffix passes, and at volume 11 an "irb" pass, over words left untouched, before joining the
 * parts back into one string.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic; // Collections such as lists, queues, dictionaries, etc

namespace MiveNix {
        public static class Birbinator2020 {

                /// <summary>
                /// Keyed by token text, and each list must hold its entries in ascending
                /// startingVolume order, because the selection loop in ToBirb stops at the first
                /// entry above the wanted volume. It stays null until Initialize runs, which ToBirb
                /// triggers on first use.
                /// </summary>
                static Dictionary<string, List<Birbism>> myDictionary;

                /// <summary>
                /// Builds a fresh table on every call, replacing any earlier one. Dictionary.Add
                /// throws ArgumentException on a repeated key, so each key may appear only once.
                /// When an entry holds several strings, ToBirb picks one at random, and a " " pick
                /// leaves the word unchanged: for example, "what" at volume 4 or more becomes
                /// "whats" only one time in four.
                /// </summary>
                public static void Initialize() {
                        myDictionary = new Dictionary<string, List<Birbism>> ();

                        myDictionary.Add ("birb", new List<Birbism>{ new Birbism (1, "birb") });
                        myDictionary.Add ("Birb", new List<Birbism>{ new Birbism (1, "Birb") });
                        myDictionary.Add ("bird", new List<Birbism>{ new Birbism (1, "birb") });
                        myDictionary.Add ("Bird", new List<Birbism>{ new Birbism (1, "Birb") });
                        myDictionary.Add ("birdy", new List<Birbism>{ new Birbism (1, "birby") });
                        myDictionary.Add ("Birdy", new List<Birbism>{ new Birbism (1, "Birby") });

                        myDictionary.Add ("he", new List<Birbism>{ new Birbism (1, "him") });
                        myDictionary.Add ("his", new List<Birbism>{ new Birbism (3, "him's") });
                        myDictionary.Add ("she", new List<Birbism>{ new Birbism (1, "dem") });
                        myDictionary.Add ("her", new List<Birbism>{ new Birbism (1, "dem") });
                        myDictionary.Add ("hers", new List<Birbism>{ new Birbism (3, "dem's") });
                        myDictionary.Add ("it", new List<Birbism>{ new Birbism (1, "dem") });
                        myDictionary.Add ("its", new List<Birbism>{ new Birbism (2, "dem's") });
                        myDictionary.Add ("it's", new List<Birbism>(){ new Birbism(3, new List<string>(){
                                        "dis is", "dis be"
                                }) });

                        // Volumes 2 to 6 give "me", 7 and 8 give "is", and 9 or more picks among
                        // "is", "me" and two empty strings. An empty pick turns the part into an
                        // empty string, which still gets a space before it when the parts are
                        // joined.
                        myDictionary.Add ("i", new List<Birbism>{ 
                                new Birbism (2, "me"), 
                                new Birbism (7, "is"), 
                                new Birbism (9,new List<string> {
                                        "is", "me", "", ""
                                }) 
                        });
                        myDictionary.Add ("I", new List<Birbism>{ 
                                new Birbism (2, "me"), 
                                new Birbism (7, "is"), 
                                new Birbism (9,new List<string> {
                                        "is", "me", "", ""
                                }) 
                        });
                        myDictionary.Add ("i'm", new List<Birbism>{ new Birbism (2, "is") }); 
                        myDictionary.Add ("I'm", new List<Birbism>{ new Birbism (2, "Is") }); 
                        myDictionary.Add ("an", new List<Birbism>{ new Birbism (3, "a") }); 
                        myDictionary.Add ("i'm going to", new List<Birbism>{ new Birbism (3, "i'mma") });
                        myDictionary.Add ("I'm going to", new List<Birbism>{ new Birbism (3, "I'mma") });
                        myDictionary.Add ("my", new List<Birbism>{ new Birbism (5, "mi") });

                        myDictionary.Add ("they'd", new List<Birbism>{ new Birbism (2, "dey") });
                        myDictionary.Add ("they", new List<Birbism>{ new Birbism (2, "dey") });
                        myDictionary.Add ("them", new List<Birbism>{ new Birbism (2, "dem") });

                        myDictionary.Add ("we're", new List<Birbism>{ new Birbism (4, "we") }); 
                        myDictionary.Add ("we", new List<Birbism>{ new Birbism (6, "we's") }); 
                        
                        myDictionary.Add ("you", new List<Birbism>{ new Birbism (6, "u") }); 
                        myDictionary.Add ("you'd", new List<Birbism>{ new Birbism (8, "you") }); 
                        myDictionary.Add ("your", new List<Birbism>{ new Birbism (6, "you's") }); 
                        myDictionary.Add ("yours", new List<Birbism>{ new Birbism (6, "you's") }); 
                        myDictionary.Add ("you've", new List<Birbism>{ new Birbism (6, "you has") });

                        myDictionary.Add ("this", new List<Birbism>{ new Birbism (4, "dis") }); 
                        myDictionary.Add ("the", new List<Birbism>{ new Birbism (4, "de") }); 
                        myDictionary.Add ("that", new List<Birbism>{ new Birbism (4, "dat") }); 
                        myDictionary.Add ("any", new List<Birbism>{ new Birbism (10, "ans") });
                        myDictionary.Add ("anymore", new List<Birbism>{ new Birbism (5, "nomore") }); 
                        myDictionary.Add ("around", new List<Birbism>{ new Birbism (5, "rounds") }); 
                        myDictionary.Add ("am", new List<Birbism>{ new Birbism (3, "is") }); 
                        myDictionary.Add ("is", new List<Birbism>{ new Birbism (4, "be") }); 
                        // From volume 5 up, "in" becomes "ins" half the time and stays "in" the
                        // other half.
                        myDictionary.Add ("in", new List<Birbism>{ new Birbism (5, new List<string>{ "ins", " " }) });

                        myDictionary.Add ("do", new List<Birbism>{ new Birbism (6, "do's") }); 
                        myDictionary.Add ("kind of", new List<Birbism>{ new Birbism (3, "kinda") });
                        myDictionary.Add ("yeah", new List<Birbism>{ new Birbism (5, "ye") }); 
                        myDictionary.Add ("what", new List<Birbism>{ new Birbism (4, new List<string>{
                                        "whats", " ", " ", " "
                                }) });
                        myDictionary.Add ("maybe", new List<Birbism>{ new Birbism (5, new List<string>{
                                        "mebs", "maybies", "meb", " "
                                }) });
                        myDictionary.Add ("guys", new List<Birbism>{ new Birbism (8, "folksies") });
                        myDictionary.Add ("girls", new List<Birbism>{ new Birbism (8, "folks") });
                        myDictionary.Add ("people", new List<Birbism>{ new Birbism (8, "folkss") });
                        myDictionary.Add ("human", new List<Birbism>{ new Birbism (8, "biggie") });
                        myDictionary.Add ("friends", new List<Birbism>{ new Birbism (8, "friendies") });

                        myDictionary.Add ("big friend", new List<Birbism>{ new Birbism (5, new List<string>{
                                        "big friend", "big friendo", "biiig friend"
                                }) });
                        myDictionary.Add ("Big Friend", new List<Birbism>{ new Birbism (5, new List<string>{
                                        "Big Friend", "Big Friendo", "Biiig Frien"
                                }) });

                        myDictionary.Add ("totally", new List<Birbism>{ new Birbism (2, "totes") });
                        myDictionary.Add ("achieved", new List<Birbism>{ new Birbism (5, "founds") });
                        myDictionary.Add ("have", new List<Birbism>{ new Birbism (5, "has") });
                        myDictionary.Add ("got", new List<Birbism>{ new Birbism (5, "gots") });
                        myDictionary.Add ("want", new List<Birbism>{ new Birbism (5, "wants") });
                        myDictionary.Add ("think", new List<Birbism>{ new Birbism (7, "tink") });
                        myDictionary.Add ("thing", new List<Birbism>{ new Birbism (7, "ting") });
                        myDictionary.Add ("things", new List<Birbism>{ new Birbism (7, "tings") });
                        myDictionary.Add ("thank", new List<Birbism>{ new Birbism (3, "tank") });
                        myDictionary.Add ("thanks", new List<Birbism>{ new Birbism (3, "tanks") }); 
                        myDictionary.Add ("about", new List<Birbism>{ new Birbism (5, "bout") }); 
                        myDictionary.Add ("dog", new List<Birbism>{ new Birbism (3, "pupper") }); 
                        myDictionary.Add ("dogs", new List<Birbism>{ new Birbism (3, "doggos") }); 
                        myDictionary.Add ("cat", new List<Birbism>{ new Birbism (3, "fluff") }); 
                        myDictionary.Add ("cats", new List<Birbism>{ new Birbism (3, "fluffies") }); 
                        myDictionary.Add ("press", new List<Birbism>{ new Birbism (4, new List<string>{
                                        "press", "pres"}) });
                        myDictionary.Add ("button", new List<Birbism>{ new Birbism (5, "buttons") }); 
                        // Three tiers chosen by volume: 4 and 5 give "pretties", 6 to 8 give
                        // "prits", and 9 or more give "p". Volumes below 4 leave the word alone.
                        myDictionary.Add ("pretty", new List<Birbism>{ new Birbism (4, "pretties"),
                                new Birbism (6, "prits"), 
                                new Birbism (9, "p")
                        });
                        myDictionary.Add ("cool", new List<Birbism>{ new Birbism (4, "cools"),
                                new Birbism (6, "cooool"), 
                                new Birbism (9, "coo")
                        });
                        myDictionary.Add ("great", new List<Birbism>{ new Birbism (4, "greato"),
                                new Birbism (6, "very spiffy"), 
                                new Birbism (9, "super spiff")
                        });
                        myDictionary.Add ("amazing", new List<Birbism>{ new Birbism (4, "fancy"),
                                new Birbism (6, "fancies"), 
                                new Birbism (9, "fancy best")
                        });
                        myDictionary.Add ("awesome", new List<Birbism>{ new Birbism (4, "woah"),
                                new Birbism (6, "woohoo"), 
                                new Birbism (9, "YAY")
                        });
                        myDictionary.Add ("crazy", new List<Birbism>{ new Birbism (4, "poppers"),
                                new Birbism (6, "weewoo"), 
                                new Birbism (9, "spiffin")
                        });

                        // These keys match the marks split off in ToBirb. Those parts are joined
                        // without a leading space, so ", okies." lands right after the word, and
                        // at volume 5 or more "fun." becomes "fun, okies." one time in three.
                        myDictionary.Add (".", new List<Birbism>() { new Birbism(5, new List<string>(){", okies.", " ", " "}) });
                        myDictionary.Add ("?", new List<Birbism>() { new Birbism(5, new List<string>(){", okies?", " ", " "}) });
                        myDictionary.Add ("?!", new List<Birbism>() { new Birbism(5, new List<string>(){", okies!?", " ", " "}) });
                        myDictionary.Add ("!?", new List<Birbism>() { new Birbism(5, new List<string>(){", okies?!", " ", " "}) });
                        myDictionary.Add ("!", new List<Birbism>() { new Birbism(5, new List<string>(){", OKIES!", " ", " "}) });

                        myDictionary.Add ("if", new List<Birbism>() {
                                new Birbism(7, new List<string>() {
                                        "ifs", "mebbes", "if mebbes", "ifs meb"
                                })
                        });

                        myDictionary.Add ("or", new List<Birbism>() {
                                new Birbism(8, new List<string>() {
                                        "or mebbe", "or mebs", "or meb"
                                })
                        });

                        // With a starting volume of 10, this applies only at volume 10 or higher,
                        // for example at 11.
                        myDictionary.Add ("and", new List<Birbism>() {
                                new Birbism(10, new List<string>() {
                                        "ands", "an"
                                })
                        });
                }

                /// <summary>
                /// Uses volume 2, at which only entries with a starting volume of 1 or 2 apply, for
                /// example "bird" to "birb", "he" to "him" and "i" to "me". Neither the suffix
                /// passes nor the "irb" pass runs at this volume.
                /// </summary>
                public static string ToBirb(string inputString) {
                        return ToBirb(inputString, 2);
                }

                /// <summary>
                /// Only these six marks are split off from words. Other characters such as quotes
                /// or brackets stay attached, so "bird)" is looked up as "bird)" and is not
                /// replaced.
                /// </summary>
                static bool IsPunctuation(char inChar) {
                        return (inChar == '.' || inChar == ',' || inChar == '?' || inChar == '!' || inChar == ':' || inChar == ';');
                }

                public static string ToBirb(string inputString, byte wantedVolume) {
                        // Lazy setup, so callers need not call Initialize themselves.
                        if(myDictionary == null) {
                                Initialize ();
                        }
                        // We take the input string, a sentence of unbirbed words, 
                        // split it into parts and add them to a list
                        List<string> parts = new List<string> ();
                        // Holds the indices of the split-off punctuation parts, so that the join
                        // step writes no space before them. The stored indices stay valid because
                        // each insert happens after every index recorded so far, and no later step
                        // adds or removes parts.
                        List<int> wordsToRemoveSpaces = new List<int>();
                        // One flag per part, appended in part order by the birbing loop. A flag is
                        // true when the part contains an angle or square bracket, or when a
                        // dictionary entry applied at the current volume. True parts are skipped
                        // by the volume 8 and 11 passes, which index this list by part position.
                        List<bool> hasSpecial = new List<bool> ();

                        // RemoveEmptyEntries collapses runs of spaces and guarantees every part
                        // has at least one character, which the punctuation check needs when it
                        // reads the last character. Only spaces separate words here, so tabs and
                        // newlines stay inside parts.
                        parts = inputString.Split(new char[]{ ' '  }, StringSplitOptions.RemoveEmptyEntries).ToList ();

                        #region Adds gaps for punctuation
                        // Have to use a for loop instead of a foreach to get the index of values I want to modify based on their index
                        for (int i = 0; i < parts.Count (); i++) {
                                // If a part has a punctuation at the end (such as "fun!"), get that punctuation
                                if (IsPunctuation (parts[i][parts[i].Length - 1])) {
                                        // For "Hello, bird!" the parts become "Hello", ",",
                                        // "bird", "!", and indices 1 and 3 are recorded as needing
                                        // no space before them.
                                        char punc = parts [i] [parts [i].Length - 1];

                                        // Remove the punctuation to do whatever birbing stuff later
                                        parts [i] = parts [i].Remove (parts [i].Length - 1, 1); 

                                        // The mark becomes its own part, so it can be looked up as
                                        // a key such as "." or "!".
                                        parts.Insert (i + 1, punc.ToString ());
                                        wordsToRemoveSpaces.Add (i + 1);
                                        // Skips the freshly inserted mark so it is not checked
                                        // again. Only one trailing mark is split per word, so
                                        // "what?!" becomes "what?" and "!". A part that is only
                                        // "!" becomes an empty part followed by "!".
                                        i ++;
                                }
                        }
                        #endregion

                        #region Does actual Birbing
                        // Each part gets its hasSpecial flag added here, before any index-based
                        // access to that list.
                        for (int i = 0; i < parts.Count (); i++) {
                                // Stuff like this and things with this start/end should be exempted from birbing
                                if (parts [i].Contains ("<") || parts [i].Contains (">") || parts [i].Contains ("[") || parts [i].Contains ("]")) {
                                        hasSpecial.Add (true);
                                } else {
                                        hasSpecial.Add (false);
                                }

                                // Records capitalization before lowercasing. Only the first letter
                                // is restored later, so "HELLO" comes out as "Hello". Dictionary
                                // lookups are made on the lowercased text.
                                var captilized = parts [i].Length > 0 && Char.IsUpper (parts [i] [0]);

                                // Trying to get rid of the capitals for now
                                parts [i] = parts [i].ToLower ();

                                // If it has the word, birb it
                                if(myDictionary.ContainsKey(parts[i])) {
                                        // Keeps the index of the last entry whose startingVolume
                                        // is at most wantedVolume. For "cool" at volume 7: j=0 (4)
                                        // keeps index 0, j=1 (6) keeps index 1, and j=2 (9)
                                        // breaks, giving "cooool". At volume 3 the loop breaks at
                                        // j=0, the index stays -1, and the word is unchanged.
                                        int wantedIndex = -1;
                                        for (int j = 0; j < myDictionary [parts [i]].Count (); j++) {
                                                if (wantedVolume < myDictionary [parts [i]] [j].startingVolume) {
                                                        break;
                                                } else {
                                                        wantedIndex = j;
                                                        hasSpecial [i] = true;
                                                }
                                        }

                                        // Found a word to replace, replaces it. Also doesn't replace it if the chosen replacement is " ", otherwise it'd still have a space
                                        if (wantedIndex > -1) {
                                                hasSpecial [i] = true;
                                                // If there is only 1 value, we have to just use it
                                                if (myDictionary [parts [i]] [wantedIndex].birbed.Count () == 1) {
                                                        parts [i] = myDictionary [parts [i]] [wantedIndex].birbed [0];
                                                } else {
                                                        // Each string of the chosen entry is equally likely,
                                                        // picked with a new Random instance.
                                                        System.Random rand = new System.Random ();
                                                        string chosenWord = myDictionary [parts [i]] [wantedIndex].birbed [rand.Next (myDictionary [parts [i]] [wantedIndex].birbed.Count ())];

                                                        // If it's not a space, but something like "pupper" or something else
                                                        if (chosenWord != " ") {
                                                                parts [i] = chosenWord;
                                                        }
                                                }
                                        }
                                }

                                // The length check skips empty parts, such as an empty-string
                                // pick, which would otherwise fail on index 0.
                                if (captilized && parts [i].Length > 0) {
                                        parts [i] = char.ToUpper(parts [i] [0]) + parts [i].Substring (1);
                                }
                        }
                        #endregion
                        #region Adding S to words
                        // First volume 8 pass. It targets parts whose first 's' is their last
                        // character, meaning they end in 's' with no earlier 's'. Empty parts also
                        // match, because IndexOf returns -1 and Length - 1 is also -1.
                        if(wantedVolume == 8) {
                                for (int i = 0; i < parts.Count (); i++) {
                                        if (hasSpecial [i] == false &&
                                            parts [i].IndexOf ('s') == parts [i].Length - 1
                                        ) {
                                                string suffix = "";
                                                // Next(0, 5) returns 0 to 4: the values 0, 1 and 2
                                                // add a suffix, while 3 and 4 leave the part alone.
                                                // So "runs" becomes "runses", "runsies" or "runss",
                                                // or stays "runs", with chances of 3 in 5 for a
                                                // change.
                                                var rand = new System.Random ().Next (0, 5);
                                                if (rand == 0) {
                                                        suffix = "es";
                                                } else if (rand == 1) {
                                                        suffix = "ies";
                                                } else if (rand == 2) {
                                                        suffix = "s";
                                                }
                                                parts [i] += suffix;
                                        }
                                }
                        }
                        #endregion

                        #region Adding S to non plural nouns
                        // Second volume 8 pass, over non-special, non-empty parts that do not end
                        // in 's'. The first pass touches only words ending in 's', and every
                        // suffix it adds ends in 's', so no part gets a suffix from both passes.
                        if(wantedVolume == 8) {
                                for (int i = 0; i < parts.Count (); i++) {
                                        if (
                                                    hasSpecial [i] == false &&
                                                    parts [i].Length > 0 &&
                                                    parts [i] [parts [i].Length - 1] != 's'
                                            ) {
                                                string suffix = "";
                                                // Next(0, 7) returns 0 to 6, giving a 1 in 7 chance
                                                // of adding "s" and a 1 in 7 chance of adding "es".
                                                // For example, "jump" may become "jumps" or
                                                // "jumpes".
                                                var rand = new System.Random ().Next (0, 7);
                                                if (rand == 0) {
                                                        suffix = "s";
                                                } else if (rand == 1) {
                                                        suffix = "es";
                                                }
                                                parts [i] += suffix;
                                        }
                                }
                        }
                        #endregion

                        #region Adding Y choochoo
                        // Volume 11 pass. It applies only to non-special parts whose first 'b' is
                        // not their final character, so there is always text after the b to
                        // rewrite.
                        if (wantedVolume == 11) {
                                for (int i = 0; i < parts.Count (); i++) {
                                        if (
                                                hasSpecial [i] == false &&
                                                parts [i].Contains ("b") &&
                                                parts [i].IndexOf ('b') != parts [i].Length - 1
                                        ) {
                                                var startingbIndex = parts [i].IndexOf ('b');
                                                // Searches for the first 's', 'c' or 'r' after that
                                                // first b.
                                                var wantedTrainIndex = parts [i].IndexOfAny (new [] { 's', 'c', 'r' }, startingbIndex + 1);

                                                if (wantedTrainIndex == -1) {
                                                        // With no such letter, everything after the b is
                                                        // dropped: "table" becomes "tab" plus "irb", giving
                                                        // "tabirb".
                                                        parts [i] = parts [i].Substring (0, startingbIndex + 1) + "irb";
                                                } else {
                                                        // If the found letter is followed by a 'b' that is
                                                        // not the final character, both are dropped: "bsbx"
                                                        // becomes "b" + "irb" + "x", giving "birbx".
                                                        if (wantedTrainIndex < (parts [i].Length - 2) && parts [i] [wantedTrainIndex + 1] == 'b') {
                                                                parts [i] = parts [i].Substring (0, startingbIndex + 1) + "irb" + parts [i].Substring (wantedTrainIndex + 2);
                                                        } else {
                                                                // Otherwise the text resumes at the found letter:
                                                                // "abstract" becomes "ab" + "irb" + "stract", giving
                                                                // "abirbstract".
                                                                parts [i] = parts [i].Substring (0, startingbIndex + 1) + "irb" + parts [i].Substring (wantedTrainIndex);
                                                        }
                                                }
                                        }
                                }
                        }
                        #endregion
                        // Compiles the String back together and then returns it
                        string totalString = "";
                        // Writes a space before every part except the first and the recorded
                        // punctuation parts, so marks and punctuation replacements attach directly
                        // to the preceding word.
                        for (int i = 0; i < parts.Count(); i++) {
                                if (i > 0 && wordsToRemoveSpaces.Contains(i) == false) {
                                        totalString += " ";
                                }
                                totalString += parts [i];
                        }

                        return totalString;
                }
        }
}
