/*
 * Implemented by objects that must release resources, such as socket listeners, when the scene
 * changes.
 */
namespace Networking.Interfaces
{
    public interface ICleanable
    {
        void OnSceneChange();
    }
}
