/*
 * Lists the collision hull shapes: box, convex hull, sphere and face.
 */
namespace Technie.PhysicsCreator {
    public enum HullType {
        Box,
        ConvexHull,
        Sphere,
        Face
    }
}
