using System;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    public class SplashPresenter
    {
        private readonly ISplashForm view;
        private readonly SplashViewModel model;
        private readonly IMediator mediator;

        public SplashPresenter(ISplashForm view, SplashViewModel model, IMediator mediator)
        {
            this.view = view;
            this.model = model;
            this.mediator = mediator;
        }

        /// <summary>
        /// Shows the splash and, once it has closed, launches the application on this thread for
        /// the operator logged in.
        /// </summary>
        public void Display()
        {
            view.ProductLogo = model.ProductLogo;
            view.Display();
            mediator.Publish(new LaunchApplication(Environment.UserName));
        }
    }
}
