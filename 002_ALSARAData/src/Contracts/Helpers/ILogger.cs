/*
 * Declares logging calls. The AddEntry and WriteToLog overloads pair the text with an exception, a
 * type, extra error info, or a key and token. The main and local logs each have their own clear
 * call.
 */
using System;

namespace ALSARA.Data.Contracts.Helpers
{
    public interface ILogger
    {
        void AddEntry(string text);
        void AddEntry(string text, Type t);
        void AddEntry(string text, string key, string token, Type t);
        void AddEntry(string text, Exception ex);
        void WriteToLog(string text);
        void WriteToLog(string text, Exception ex);
        void WriteToLog(string text, Exception ex, string errorLogInfo);
        void ClearLogs();
        void SaveToLocalLogs(string text);
        void ClearLocalLogs();
    }
}
