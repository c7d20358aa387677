/*
 * Entry point: configures an IoC container with the forms, view models, settings and serial
 * communications, then shows the splash presenter. Control moves on to the main form only when a
 * LaunchApplication message reaches the mediator. Its handler resolves a MainFormPresenter from
 * the same static container, so the container is assigned before the splash is displayed.
 */
using System;
using System.Windows.Forms;
using Messages = CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell;
using Shell = CalvaVo.FieldSoftware.Shell;
using ShellView = CalvaVo.FieldSoftware.Shell.View;
using ShellViewModel = CalvaVo.FieldSoftware.Shell.Model;
using ShellPresenter = CalvaVo.FieldSoftware.Shell.Presenter;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.LCDRegister.View;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.Presenter;
using System.IO.Ports;
using CalvaVo.FieldSoftware.Features;
using CalvaVo.FieldSoftware.Communications;
using Communications = CalvaVo.FieldSoftware.Communications;
using LCDEncoderCommunications = CalvaVo.FieldSoftware.LCDEncoder.LCDEncoderCommunications;
using ILCDEncoderCommunications = CalvaVo.FieldSoftware.LCDEncoder.ILCDEncoderCommunications;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    static class Program
    {
        #region IoC container members
        private static IContainer container;
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			if (System.Windows.Forms.VisualStyles.VisualStyleInformation.IsSupportedByOS && System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser)
			{
				Application.EnableVisualStyles();
			}
			Application.SetCompatibleTextRenderingDefault(false);
			// This one mediator instance is both subscribed here and registered in the container
			// below, so anything resolving IMediator from the container reaches this subscription.
			Mediator mediator = new Mediator();
            mediator.Subscribe<Messages.LaunchApplication>((msg) => OnLaunchApplication(msg));
			container = new IocContainer.Container(configExp =>
			{
				configExp.For<IMediator>().Use<Mediator>(mediator);
				configExp.For<ITrackerFactory>().Use<GraphTrackerFactory>(() => GraphTrackerFactory.Instance);
				configExp.For<ShellView.ISplashForm>().Use<SplashForm>();
				configExp.For<ShellView.IRichTextLicenseForm>().Use<RichTextLicenseForm>();
				configExp.For<ShellView.IRichTextMessageDisplayer>().Use<RichTextMessageDisplayer>();
				configExp.For<IMainForm>().Use<MainForm>().Singleton();
				configExp.For<IAlarmForm>().Use<AlarmForm>();
                configExp.For<ProgrammingParameters>().Use(() =>
                {
                    ProgrammingParameters programmingParameters = null;
                    // The relative path resolves against the current working directory, and a
                    // missing or malformed file makes this factory throw.
                    using (var sr = new System.IO.StreamReader("ProgrammingParameters.xml"))
                    {
                        var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ProgrammingParameters));
                        programmingParameters = xmlSerializer.Deserialize(sr) as ProgrammingParameters;
                        sr.Close();
                    }
                    return programmingParameters;
                }).Singleton();
				// Settings come from the saved file when it loads. Otherwise they come from a
				// blank instance with no COM port.
				configExp.For<SettingsFormViewModel>().Use<SettingsFormViewModel>(context => SettingsFormViewModel.LoadFromFile() ??
					new SettingsFormViewModel()).Singleton();
				configExp.For<ShellViewModel.SplashViewModel>().Use<ShellViewModel.SplashViewModel>(() => new FieldSoftware.Shell.Model.SplashViewModel()
				{
					ProductLogo = FieldSoftware.LCDRegister.Properties.Resources.Product_Logo
				});
				configExp.For<ISuspendedCommunications>().Use<ConfiguredRawIRSerialCommunications>(context =>
				{
					var settings = context.GetInstance<SettingsFormViewModel>();
					// With no COM port chosen, building the communications object throws with a
					// resource message instead of opening a port. Otherwise it uses the configured
					// port at 9600 baud, 8 data bits, no parity and one stop bit.
					if (string.IsNullOrEmpty(settings.ComPort))
					{
						throw new ApplicationException(Properties.Resources.Unable_to_open_communications_the_IR_Port_setting_is_not_configured);
					}
					return new ConfiguredRawIRSerialCommunications(settings.ComPort, 9600, Parity.None, 8, System.IO.Ports.StopBits.One);
				});
                configExp.For<ILCDEncoderCommunications>().Use<LCDEncoderCommunications>();
			});
            container.GetInstance<FieldSoftware.Shell.Presenter.SplashPresenter>().Display();
        }

        private static void OnLaunchApplication(Messages.LaunchApplication msg)
        {
            // A new presenter is resolved for each launch message and disposed once Display
            // returns.
            using (MainFormPresenter presenter = container.GetInstance<MainFormPresenter>())
            {
                presenter.Display(msg);
            }
        }
    }
}
