/*
 * Reads the target application's name, service name, network IDs and install path from the command
 * line, points the database layer at the given connection string, and constructs csUpdater with
 * that description. It then reads the updater's restart and error flags to build an encrypted
 * result message for the server, and writes a final completion line to the updater's report
 * writer, if one exists.
 */
using System;
using PrilaVo.corelib.DB;
using PrilaVo.corelib;
using System.IO;

namespace UpdateManager
{
    /// <summary>
    /// Values are sent as their byte number; UpdatedSignalTaken is never chosen in this code.
    /// </summary>
    public enum UpdateResults : byte
    {
        Successfull = 0, WithErrors = 1, SuccesfullButNeedRestartComp = 2, UpdatedSignalTaken = 3
    };

    class Program
    {
        const int UpdateApp_MessType = 11;
       

        static void Main(string[] args)
        {
            // args[0] through args[5] are read below, so fewer than six arguments ends the run.
            if (args.Length < 6)
            {
                csAssistantMethods.LogWriter("Main", "Not enough args", string.Empty);
                return;
            }

            // Every occurrence of csAssistantMethods.separator in args[0] becomes a space.
            csUpdater.ConnetctionString = args[0].Replace(csAssistantMethods.separator, ' ');
            if (csUpdater.ConnetctionString == string.Empty)
            {
                csAssistantMethods.LogWriter("Main", "Connection string is Empty", string.Empty);
                return;
            }
            
            DBMethods.connectionString = csUpdater.ConnetctionString;

            csUpdater.UpdatingApplication addingApp = new csUpdater.UpdatingApplication();

            addingApp.Name = args[1];
            addingApp.ServiceName = args[2];
            addingApp.Net_ExternalID = args[3];
            addingApp.Net_ParentID = args[4];
            addingApp.Path = args[5];
            
            // A path containing spaces arrives split across arguments and is rejoined with single
            // spaces: "C:\Program" and "Files\App\" become "C:\Program Files\App", after trailing
            // backslashes are trimmed.
            if (args.Length > 6)
            {
                for (int i = 6; i < args.Length; i++)
                    addingApp.Path += " " + args[i];                
            }
            addingApp.Path = addingApp.Path.TrimEnd('\\');


            csUpdater Updater = new csUpdater(addingApp);
            SendUpdateReportToAdmin(addingApp, Updater.isNeedToRestarComp, Updater.IsFatalErrorOccured, Updater.IsUpdationWithErrors);
            if (Updater.reportWriter != null)
            {
                // Failures while writing or closing the report are swallowed.
                try
                {
                    if (Updater.IsUpdationWithErrors || Updater.IsFatalErrorOccured) 
                        Updater.reportWriter.WriteLine("Completed: with errors."); 
                    else
                        Updater.reportWriter.WriteLine("Completed: successfully.");
                    Updater.reportWriter.Flush();
                    Updater.reportWriter.Close();
                }
                catch
                { }
            }
        }
        static void SendUpdateReportToAdmin(csUpdater.UpdatingApplication updatingApp, bool isNeedToRestarComp, bool IsFatalErrorOccured, bool IsUpdationWithErrors)
        {
            UpdateResults updRes;
            // Errors outrank restart, so restart plus any error still yields WithErrors (1).
            if (IsFatalErrorOccured || IsUpdationWithErrors)
                updRes = UpdateResults.WithErrors;
            else if (isNeedToRestarComp)
                updRes = UpdateResults.SuccesfullButNeedRestartComp;
            else updRes = UpdateResults.Successfull;

            // For example, a restart-needed result gives the tag, separator, ExternalID,
            // separator, "2", separator.
            string EncrMsg = "EDTClientTakeUpdateApplication" + csAssistantMethods.separator + updatingApp.Net_ExternalID + csAssistantMethods.separator + ((byte)updRes).ToString() + csAssistantMethods.separator ;
            EncrMsg = csAssistantMethods.EncryptMsg(ref EncrMsg);
            // No message is sent without a parent ID.
            if (updatingApp.Net_ParentID != string.Empty)
                DBMethods.SendMessageToServer(EncrMsg, updatingApp.Net_ExternalID, updatingApp.Net_ParentID, UpdateApp_MessType, null);            
        }
    }
}
