/*
 * Describes a grind surface that links to previous and next elements in a chain, registers with a
 * gateway, and answers nearest-point and local up and forward queries. Travel along it is
 * expressed as a progression that can be turned into a world direction.
 */
using UnityEngine;

namespace Skatebirb
{
    //generic interface used for all trickable elements
    public enum GrindableElementProgression { Backward = -1, Either, Forward };

    public interface IGrindableElement
    {
        GameObject OurGameObject { get;}

        GrindableTypes GrindableType { get; set; }
        void RegisterElementToGateway();
        IGrindableElement GetNextGrindable();
        IGrindableElement GetPrevGrindable();
        Vector3 GetNearestPointToElement(Vector3 worldPos);
        Vector3 GetNearestPointToElement(Vector3 worldPos, GrindableElementProgression grindProgression, out IGrindableElement onGrindable);
        void DestroyGrindableChain();
        Vector3 GetElementUpAtPos(Vector3 atPos);
        Vector3 GetElementForwardAtPos(Vector3 atPos);

        bool IsRaisedPipe();
        bool IsElementTwoSided();
        /// <summary>
        /// Progression values are signed: Backward is -1, Either is 0 and Forward is 1, so a
        /// default progression is Either.
        /// </summary>
        GrindableElementProgression GetNearestGrindProgression(Vector3 velocity);
        Vector3 ProgressionToWorldDirection(GrindableElementProgression grindProgression);
    }
}
