using System;

namespace CalvaVo.FieldSoftware.Presenter
{
    /// <summary>
    /// A presenter releases its view and models in DisposeManaged.
    /// </summary>
    public abstract class BasePresenter : IDisposable
    {
        public void Dispose()
        {
            DisposeManaged();
        }

        protected virtual void DisposeManaged()
        {
        }
    }
}
