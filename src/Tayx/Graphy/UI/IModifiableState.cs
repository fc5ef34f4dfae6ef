/*
 * Implemented by Graphy UI modules whose state can be set to a GraphyManager.ModuleState.
 */
using UnityEngine;

namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        void SetState( GraphyManager.ModuleState newState );
    }
}
