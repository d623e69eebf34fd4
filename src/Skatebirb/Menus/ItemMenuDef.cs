/*
 * Enumerates menu item kinds and the subtypes of customization, option and mixtape items. Each
 * enum ends with NumTypes, whose value equals the count of entries before it; for example
 * MenuItemTypes.NumTypes is 4 after Button, Option, Customization and Mixtape. This lets it size
 * arrays or bound loops.
 */
using System;
using UnityEngine;

namespace Skatebirb.Menus
{
    public enum MenuItemTypes
    {
        Button,
        Option,
        Customization,
        Mixtape,
        NumTypes
    }
    public enum MenuItemCustomizationTypes
    {
        Spacer,
        Button,
        BirdSpecies,
        BirdBeak,
        BirdCrest,
        BirdHat,
        BirdGlasses,
        BirdInBeak,
        BirdNeck,
        BirdBack,
        BirdBelt,
        BirdFeets,
        Deck,
        WheelSet,
        NumTypes
    };
    public enum MenuItemOptionTypes
    {
        Toggle,
        String,
        Float,
        Int,
        Button,
        Spacer,
        Pagebreak,
        Resolution,
        Quality,
        Language,
        NumTypes
    };
    public enum MenuItemMixtapeTypes
    {
        Button,
        Pagebreak,
        NonLocalizedSpacer,
        Track_3rdParty,
        Track_Official,
        NumTypes
    };
}
