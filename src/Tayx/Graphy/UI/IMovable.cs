/*
 * Implemented by Graphy UI modules that can be moved to a GraphyManager.ModulePosition.
 */
using UnityEngine;

namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        void SetPosition( GraphyManager.ModulePosition newModulePosition );
    }
}
