/*
 * Backs a feedback form by holding the user's name, email and message plus three flags that switch
 * the view between input, busy and success states, then posting the message as a form to the
 * backend. Construction fills the name from the current user and asks the network layer, off the
 * calling thread, for a token that is later sent with the post. The send command checks the
 * message, hides the input and uploads logs. It then either shows success for short messages or
 * awaits HttpSendFeedback and sets the flags from its outcome. A failed post is logged and
 * rethrown so the command's continuation can restore the input.
 */
using Zaldato.Dispatcher.Base;
using Zaldato.Dispatcher.Command;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zaldato.Dispatcher.ControlViewModels
{
    public class SendFeedbackViewModel : BaseViewModel
    {
        private string name;
        private string email;
        private string message;
        /// <summary>
        /// These flags are the view state: the command moves them from input (feedback input on) to
        /// busy (input off, busy on) to success (busy off, success label on).
        /// </summary>
        private bool showBusyIndicator;
        private bool showSuccessLabel;
        private bool showFeedbackInput;
        /// <summary>
        /// /true 测试环境 否则正式环境
        /// </summary>
        public bool IsTestFeedback => false;
        /// <summary>
        /// IsTestFeedback is fixed at false, so this always yields the production host, which is
        /// sent as both Origin and Referer on the post.
        /// </summary>
        public string UrlHost => !IsTestFeedback ? "https://activity.service.example" : "https://test-activity.service.example";

        public SendFeedbackViewModel()
        {
            Name = Zaldato.DataCommon.ZALDATO.Instance.User.Alias;
            ShowFeedbackInput = true;
            // Message is still null at this point, so this branch always runs and leaves the form
            // showing input with no success label.
            if (string.IsNullOrEmpty(Message) == true || ShowSuccessLabel == true)
            {
                ShowSuccessLabel = false;
                ShowFeedbackInput = true;
            }

            //子线程访问网络
            ChannelNetwork.NetMarket.Instance.Work(DataModel.Enums.NetActionTypes.GetThirdSsoToken, new DataModel.Structs.ActionParamer()
            {
                Str0 = "https://activity.service.example/feedback/index.html#/center",
                Str1 = DataCommon.ZALDATO.Instance.User.Uid,
                SuccessCallback = (response) =>
                {
                    try
                    {
                        // The token is read from the result object of the response; if that shape
                        // is missing, the exception is logged and AuthToken stays null.
                        this.AuthToken = response["result"].Value<string>("token");
                    }
                    catch (Exception ex)
                    {
                        CommonLog.LogHelper.Error(ex);
                    }
                },
                onDispatcherAckCallback = () =>
                {
                },
            });
        }

        /// <summary>
        /// Written by the token callback in the constructor and read only when HttpSendFeedback
        /// builds the form body.
        /// </summary>
        public string AuthToken { get; set; }
        public string Name
        {
            get { return name; }
            set
            {
                // Each setter raises change notification only when the value actually differs, so
                // assigning the same value causes no view update.
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                if (email != value)
                {
                    email = value;
                    OnPropertyChanged("Email");
                }
            }
        }
        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set
            {
                if (showBusyIndicator != value)
                {
                    showBusyIndicator = value;
                    OnPropertyChanged("ShowBusyIndicator");
                }
            }
        }

        public bool ShowFeedbackInput
        {
            get { return showFeedbackInput; }
            set
            {
                if (showFeedbackInput != value)
                {
                    showFeedbackInput = value;
                    OnPropertyChanged("ShowFeedbackInput");
                }
            }
        }
        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public bool ShowSuccessLabel
        {
            get { return showSuccessLabel; }
            set
            {
                if (showSuccessLabel != value)
                {
                    showSuccessLabel = value;
                    OnPropertyChanged("ShowSuccessLabel");
                }
            }
        }

        public ICommand SendFeedbackCommand
        {
            get
            {
                // A new command object is built each time this property is read, and the action
                // ignores its argument.
                return new VMCommand(new Action<object>((o) =>
                {
                    // Checks the backing field; null or empty text stops here with an error box
                    // and leaves all flags unchanged.
                    if (string.IsNullOrEmpty(this.message) == true)
                    {
                        CommonControls.MessageBox.ZaldatoMessageBox.ShowError(Language.Properties.Resources.CannotSendEmptyMessage, Language.Properties.Resources.SendFeedbackWindow_WindowTitle);
                        return;
                    }

                    // The input is hidden before any work starts, so the user cannot send twice
                    // while busy. sentCallback clears the busy state on success; a failed post
                    // clears it and shows the input again.
                    this.ShowBusyIndicator = true;
                    this.ShowFeedbackInput = false;

                    // Shared by the short-message path and the successful post; the feedback input
                    // stays hidden, so the form ends on the success label.
                    Action sentCallback = () =>
                    {
                        this.ShowBusyIndicator = false;
                        this.ShowSuccessLabel = true;
                    };

                    //Upload log first so that log file will actually send to server instead of being buffered in log file.
                    ChannelNetwork.Connection.LogUpload.UploadLog(ChannelNetwork.Connection.UploadLogSourceEnum.Feedback);

                    // Messages whose trimmed length is under 20 are never posted, and the form
                    // only shows success after DelayExecute with 1000. The log upload above has
                    // already run, so even these messages trigger it.
                    if (this.MessageIsDumb(this.message) == true)
                    {
                        CommonHelper.Utils.DelayExecute(1000,
                        () =>
                        {
                            //Null test message, just show success
                            sentCallback();
                        });
                        return;
                    }


                    //发送意见反馈
                    HttpSendFeedback().ContinueWith(
                        (t) => {
                            // ContinueWith runs whatever the task's outcome. HttpSendFeedback
                            // logs and rethrows failures, so a failed post restores the input.
                            if (t.Exception != null)
                            {
                                // Restores the input without the success label; the message text
                                // is kept, so the user can send again.
                                this.ShowBusyIndicator = false;
                                this.ShowFeedbackInput = true;
                                return;
                            }
                            sentCallback();
                        });

                

                }));
            }
        }

        private bool MessageIsDumb(string message)
        {
            // Example: "  thanks a lot  " trims to 11 characters, so it counts as dumb, while 20
            // or more trimmed characters are posted. The caller's empty check means message is
            // never null here.
            return message.Trim().Length < 20;
        }
        private async Task HttpSendFeedback()
        {
            try
            {
                // A client is created and disposed for each send.
                using (var client = new System.Net.Http.HttpClient())
                {
                    // Only the path and query of this url are kept. The next step makes the scheme
                    // http and the host BackendHostName, with its port if the setting has one.
                    var url = IsTestFeedback ? "https://test-gateway.service.example/web-infrastructure-client/feedback/add-feedback" : "https://api.service.example/web-infrastructure-client/feedback/add-feedback";
                    // The post goes to the backend host setting, whatever host the url names.
                    url = "http://" + DataCommon.ApplicationSettings.Instance.BackendHostName + new Uri(url).PathAndQuery;
                    using (var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url))
                    {
                        // Browser-style request headers are added, and Origin and Referer both
                        // take UrlHost.
                        request.Headers.Add("User-Agent", "MQQBrowser/26 Mozilla/5.0 (Linux; U; Android 2.3.7; zh-cn; MB200 Build/GRJ22; CyanogenMod-7) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile Safari/533.1");
                        request.Headers.Accept.TryParseAdd("application/json");
                        request.Headers.Accept.TryParseAdd("text/plain");
                        request.Headers.Accept.TryParseAdd("*/*");
                        request.Headers.AcceptLanguage.TryParseAdd("en-US,en;q=0.9");
                        request.Headers.Add("sec-ch-ua", "\"Chromium\";v=\"109\"");
                        request.Headers.Add("sec-ch-ua-platform", "\"Windows\"");
                        request.Headers.Add("sec-ch-ua-mobile", "?0");
                        request.Headers.Add("Sec-Fetch-Dest", "empty");
                        request.Headers.Add("Sec-Fetch-Mode", "cors");
                        request.Headers.Add("Sec-Fetch-Site", "cross-site");
                        request.Headers.Add("Origin", UrlHost);
                        request.Headers.Add("Referer", UrlHost);


                        // occurTime carries only the local date in yyyy-MM-dd form. uid, country
                        // and phone come from the current user, systemVersion from the OS, and
                        // liveVersion is the entry assembly's version.
                        var content = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>()
                        {
                            {"token" , this.AuthToken},
                            {"uid" , Zaldato.DataCommon.ZALDATO.Instance.User.Uid},
                            {"openId" , ""},
                            {"occurTime" , DateTime.Now.ToString("yyyy-MM-dd") },
                            {"content" , this.Message},
                            {"email", this.Email },
                            {"systemType" , "2"},
                            {"firstQid" , IsTestFeedback ? "5" : "777087381760011649"},
                            {"country" , Zaldato.DataCommon.ZALDATO.Instance.User.PhoneCC},
                            {"phone" , Zaldato.DataCommon.ZALDATO.Instance.User.PhoneNumber},
                            {"remoteIp" , ""},
                            {"thirdQid" , "" },
                            {"img" , "" },
                            {"logUrl" , "" },
                            {"systemVersion" , Environment.OSVersion.ToString() },
                            {"liveVersion" , System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString() },
                        });

                        content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");


                        request.Content = content;
                        // The response body is not read; a status outside the success range
                        // raises an exception.
                        using (var response = await client.SendAsync(request))
                        {
                            response.EnsureSuccessStatusCode();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonLog.LogHelper.Error(ex);
                // The bare throw keeps the original stack; without it the task would complete
                // normally and the command would show success for a failed post.
                throw;
            }

        }
    }
}
