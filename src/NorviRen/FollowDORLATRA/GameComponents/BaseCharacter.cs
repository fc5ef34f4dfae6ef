/*
 * Abstract Interactable base for characters. It exposes a read-only Rigidbody property backed by a
 * protected field that subclasses assign.
 */
namespace NorviRen.FollowDORLATRA.GameComponents
{
    public abstract class BaseCharacter : Interactable
    {
        protected string name;
        
        public UnityEngine.Rigidbody Rigidbody
        {
            get
            {
                return rigidbody;
            }
        }
        
        protected UnityEngine.Rigidbody rigidbody = null;
    }
}
