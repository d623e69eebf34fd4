/*
 * Names persistable value kinds; Invalid is the zero default and NumTypes is 5.
 */
using System;
using UnityEngine;

namespace Skatebirb.Managers
{
    public enum PersistenceTypes
    {
        Invalid,
        Bool,
        Int,
        Float,
        String,
        NumTypes
    }
}
