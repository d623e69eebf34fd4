/*
 * An asset holding trick definitions that turns trick names and categories into localization keys
 * and translated text through I2 Localization. A trick name is matched to its LocID, which is
 * lowercased and prefixed, while category keys are built from the enum value's name. When no
 * translation is found, the name, a marker and the key are returned instead, and the missing key
 * is logged.
 */
using Skatebirb.Gameplay;
using Skatebirb.SkateControl;
using UnityEngine;

[CreateAssetMenu(fileName = "TricksConfiguration", menuName = "Skating/TricksConfiguration")]
public class TricksConfiguration : ScriptableObject
{
    #region Editor Variables
    [SerializeField]
    private Trick[] tricks;
    #endregion

    #region Public Accessors
    public Trick[] Tricks => tricks;
    #endregion

    #region Public Methods
    public string GetTrickNameLocID(string trickName)
    {
        if (string.IsNullOrEmpty(trickName)) return null;

        // This is a linear search, so if two tricks share a name the first one wins. A LocID of
        // "Ollie" would give "tricks_ollie".
        foreach (Trick current in tricks)
        {
            if (current.Name == trickName)
            {
                return TrickLocPrefix + current.LocID.ToLowerInvariant();
            }
        }

        return null;
    }

    public string GetLocalizedTrickName(string trickName)
    {
        string locID = GetTrickNameLocID(trickName);
        // An unknown or empty trick name returns null without asking the localization manager.
        if (string.IsNullOrEmpty(locID)) return null;

        string translated = I2.Loc.LocalizationManager.GetTranslation(locID);
        if (string.IsNullOrEmpty(translated))
        {
            // The fallback keeps the raw name visible with its key, for example "Ollie
            // ::LOCALIZE:tricks_ollie".
            translated = trickName + " ::LOCALIZE:" + locID;

            Debug.Log("Trick loc missing, locID: " + locID);
        }

        return translated;
    }

    public string GetLocalizedTrickCategoryName(PlayTrick.TrickCategory trickCategory)
    {
        // A category value named Flip would give the key "tricks_categories_flip".
        string locID = TrickCategoryLocPrefix + trickCategory.ToString().ToLowerInvariant();
        if (string.IsNullOrEmpty(locID)) return null;

        string translated = I2.Loc.LocalizationManager.GetTranslation(locID);
        if (string.IsNullOrEmpty(translated))
        {
            translated = trickCategory.ToString().ToLowerInvariant() + " ::LOCALIZE:" + locID;

            Debug.Log("Trick Category loc missing, locID: " + locID);
        }

        return translated;
    }
    #endregion

    #region Constants
    private const string TrickLocPrefix = "tricks_";
    private const string TrickCategoryLocPrefix = "tricks_categories_";
    #endregion
}
