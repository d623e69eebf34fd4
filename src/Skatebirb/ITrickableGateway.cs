/*
 * Defines the registry that grindable and lippable elements register with and deregister from, and
 * that skateboards query for the nearest element of each kind. TrickableElement names the surface
 * kinds, with None as its zero default.
 */
using UnityEngine;

namespace Skatebirb
{
    public enum TrickableElement
    {
        None,
        Grindable,
        Lippable,
        Manualing
    }

    public interface ITrickableElementsGateway
    {
        void RegisterGrindable(IGrindableElement element);
        void DeregisterGrindable(IGrindableElement element);

        void RegisterLippable(ILippableElement element);
        void DeregisterLippable(ILippableElement element);

        IGrindableElement GetNearestGrindable(ISkateboardGateway forSkateboard);
        ILippableElement GetNearestLippable(ISkateboardGateway forSkateboard);
        IGrindableElement SoftWeldedNextGrindable(IGrindableElement curGrindable, Vector3 curPosOnGrindable, Vector3 curGrindSpeed);
    }
}
