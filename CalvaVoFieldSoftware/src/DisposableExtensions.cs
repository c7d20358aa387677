using System;

namespace CalvaVo.FieldSoftware
{
    public static class DisposableExtensions
    {
        /// <summary>
        /// Disposes the object if there is one; an object already disposed is left as it is.
        /// </summary>
        public static void SafeDispose(this IDisposable disposable)
        {
            if (disposable != null)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
