using UnityEngine;

namespace SWork.UnityUtility
{
    /// <summary>
    /// Calls Reload of every IReload on this object each frame, so pictures that arrive late show.
    /// </summary>
    public class AutoReloadComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (IReload reload in GetComponents<IReload>())
            {
                reload.Reload();
            }
        }
    }
}
