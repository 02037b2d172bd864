using UnityEngine;

namespace Common.Utils
{
    public static class Misc
    {
        /// <summary>
        /// Destroy while playing, DestroyImmediate in the editor.
        /// </summary>
        public static void ContextIndependendDestroy(this Object obj)
        {
            if (Application.isPlaying)
            {
                Object.Destroy(obj);
            }
            else
            {
                Object.DestroyImmediate(obj);
            }
        }
    }
}
