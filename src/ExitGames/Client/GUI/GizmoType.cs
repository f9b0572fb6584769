/*
 * Four gizmo shapes: a sphere or a cube, each as wireframe or solid.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
