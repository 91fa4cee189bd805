/*
 * Carries the outcome of one operation: an error flag, a message that starts as a fixed Persian
 * text, an arbitrary Output object and, once GetError runs, the full exception chain.
 */
using System;

namespace Rallenor
{
    public class ActionReport
    {
        bool hasError;
        string message, orginalMessage;
        object output;

        public ActionReport()
        {
            HasError = false;
            Message = "عملیات با موفقیت انجام شد";
        }

        public bool HasError
        {
            get => hasError;
            set => hasError = value;
        }

        public string Message
        {
            get => message;
            set => message = value;
        }

        public string OrginalMessage
        {
            get => orginalMessage;
            set => orginalMessage = value;
        }

        public object Output
        {
            get => output;
            set => output = value;
        }

        public void GetError(Exception ex)
        {
            OrginalMessage = ex.CompleteMessage();
            HasError = true;
            // Quotes, CR and LF are stripped from the top exception's message (double quotes
            // become spaces), and a fixed Persian suffix is appended with no separator.
            Message = ex.Message.Replace("'", "").Replace('"', ' ').Replace("\r", "").Replace("\n", "") + "عملیات با مشکل مواجه شد";
        }
    }
}
