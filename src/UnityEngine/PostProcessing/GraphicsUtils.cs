/*
 * Graphics helpers for the post-processing code. Destroy removes an object that it made, such as
 * the materials MaterialFactory caches.
 */
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
