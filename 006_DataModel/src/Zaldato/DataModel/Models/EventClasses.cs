/*
 * Plain data holders for connection and completion results, plus two BaseModel subclasses that
 * hold only private fields. ConnectData reports a connection attempt through separate flags and
 * the host involved. CompletedCallbackArgs is event data for a finished operation: an error code
 * and text, a string payload and, for file transfers, the url, local path, server JSON and
 * transfer result.
 */
using Zaldato.DataModel.Enums;
using System;

namespace Zaldato.DataModel.Models
{
    public class ConnectData
    {
        private string error;
        /// <summary>
        /// IsError, IsSuccess and IsTimeout are independent fields, and no code here keeps them
        /// exclusive, so each reader decides which flag to check first.
        /// </summary>
        private bool isError;
        private bool isSuccess;
        private bool isTimeout;

        public string Error
        {
            get { return this.error; }
            set { this.error = value; }
        }

        public bool IsError
        {
            get { return this.isError; }
            set { this.isError = value; }
        }

        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }

        public bool IsTimeout
        {
            get { return this.isTimeout; }
            set { this.isTimeout = value; }
        }

        public string Host { get; set; }

        public bool IsLocalHost { get; set; }

        public bool IsSignOff { get; set; }

        public bool ResetDispatcher { get; set; }
    }

    public class CompletedCallbackArgs : EventArgs
    {
        private bool completed;
        private string data;
        private int errorCode;
        private string errorMessage;

        public bool Completed
        {
            get { return completed; }
            set { completed = value; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// A separate auto-property, not derived from ErrorCode or ErrorMessage.
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// The url of an uploaded file.
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// The local path of a downloaded file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The server's reply to an upload, as JSON text.
        /// </summary>
        public string ResultJson { get; set; }

        /// <summary>
        /// How the transfer engine ended an upload or download.
        /// </summary>
        public cppcli_titancpp.NervData NervData { get; set; }
    }

    /// <summary>
    /// Adds two private fields, a flag and a contact, to the key and change notification it
    /// inherits from BaseModel.
    /// </summary>
    public class ChatHeadModel : BaseModel
    {
        private bool isInChat;
        private HeadModel contact;
    }


}
