using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Zaldato.CommonControls.MessageBox;
using Zaldato.CommonHelper;
using Zaldato.CommonLog;
using Zaldato.DataCommon;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Models;
using Zaldato.DataModel.Structs;
using Zaldato.Dispatcher;
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Helpers;

namespace Zaldato
{
    /// <summary>
    /// The program: starts the helpers and the hub, loads the plugs, shows the main window and
    /// signs the account in.
    /// </summary>
    public class App : Application
    {
        private MainWindow window;

        private int signingIn;

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Utils.UIContext = SynchronizationContext.Current;
            // The smiley table that 003's RegexHelper finds through Application.FindResource.
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Zaldato.Dispatcher;component/src/Helpers/SmileyStrings.xaml") });
            ApmInitHelper.getInstance().initApmDelay();
            // Debug builds take the A/B settings of the test (gray) environment; read once by
            // ABSettingConfigHelper, so set before it is first used.
            ApplicationProperties.Instance.IsABGray = !ApplicationProperties.Instance.IsRelease;
            ABSettingConfigHelper.doAppSettingInit();
            // Hourly A/B settings updates; started once here, as each call adds a timer. The first
            // fetch comes after sign-in (SignIn).
            ABSettingConfigHelper.scheduleUpdateTimingTask();
            RunTimeHelper.NoteForStart();

            var main = new MainPlug();
            if (!Manager.Instance.Initialize(main))
            {
                LogHelper.Error("the core did not start");
                Shutdown();
                return;
            }
            List<BasePlug> plugs = Manager.Instance.LoadPlugModule() ?? new List<BasePlug>();
            Manager.Instance.ReceivedData += Manager_ReceivedData;
            Manager.Instance.InitConnect();

            window = new MainWindow(main, plugs);
            window.Show();
            StartSignIn();
        }

        /// <summary>
        /// The sign-in state, as only the program acts on it: a signed-off account is signed in again.
        /// </summary>
        private void Manager_ReceivedData(ActionTypes actionType, TaskResult e)
        {
            if (actionType == ActionTypes.SignOff
                || actionType == ActionTypes.HandlerNetState && (e.Data as ConnectData)?.IsSignOff == true)
            {
                StartSignIn();
            }
        }

        /// <summary>
        /// Signs in off the UI thread; the program ends when the user gives up.
        /// </summary>
        private void StartSignIn()
        {
            if (Interlocked.Exchange(ref signingIn, 1) == 1)
                return;
            Task.Run(() =>
            {
                bool signedIn = new SignIn(Ask).Run();
                signingIn = 0;
                if (!signedIn)
                    Utils.BeginInvokeOnUI(window.Close);
            });
        }

        /// <summary>
        /// 012's text-input message box over the main window; null when it is not answered.
        /// </summary>
        private static string Ask(string question)
        {
            ZaldatoMessageBoxResult result = null;
            Utils.InvokeOnUI(() => result = ZaldatoMessageBox.Show(question, Language.Properties.Resources.zaldato, ZaldatoMessageBoxButton.Text));
            return result.ResultType == ZaldatoMessageBoxResultType.Text ? result.Text : null;
        }
    }
}
