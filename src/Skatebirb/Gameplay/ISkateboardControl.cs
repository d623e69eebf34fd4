/*
 * Exposes four read-only float control inputs for a skateboard: steering, twist, pushing and
 * balancing.
 */
using UnityEngine;

namespace Skatebirb.Gameplay
{
    public interface ISkateboardControl
    {
        float SteeringInput { get; }
        float TwistInput { get; }
        float PushingInput { get; }
        float BalancingInput { get; }
    }
}
