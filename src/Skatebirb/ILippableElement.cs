/*
 * Describes a lip surface that registers with a gateway and answers nearest-point and orientation
 * queries, with no chain links and a grind preference flag.
 */
using UnityEngine;

namespace Skatebirb
{
    public interface ILippableElement
    {
        GameObject OurGameObject { get;}

        void RegisterElementToGateway();
        Vector3 GetElementUpAtPos(Vector3 atPos);
        Vector3 GetElementForwardAtPos(Vector3 atPos);
        Vector3 GetNearestPointToElement(Vector3 worldPos);

        bool IsRaisedPipe();
        bool IsElementTwoSided();
        bool PreferGrind();
    }
}
