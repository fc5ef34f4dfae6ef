// Stand-in for the Consolation in-game log console: only its visibility flag is used.
using UnityEngine;

namespace Consolation
{
    public class Console : MonoBehaviour
    {
        public bool visible;
    }
}
