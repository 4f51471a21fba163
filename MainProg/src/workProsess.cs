/*
 * Runs the current job item's setup commands one after another as processes and reports each step
 * to the form through delegates held in the shared static m_td. Form updates go through
 * m_form.Invoke. The constructor must run before Run because it stores the job in m_td, and Run
 * only reads it from there. For default installs that start msiexec.exe with an .msi file, Windows
 * Installer costing checks disk space before launch. A shortfall stops the loop and sets the retry
 * and break flags. After the loop, Run asks for the summary when needed and always signals that it
 * has finished.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using WindowsInstaller;

namespace MainProg
{
    [Localizable(false)]
    public class workProsess
    {
        internal static Form m_form;
        internal static ThreadDelegates m_td;

        /// <summary>
        /// Only stores the job in the shared m_td, so Run executes whichever job was constructed
        /// last.
        /// </summary>
        internal workProsess(Utils.JobInQueue nodeproductInstall)
        {
            m_td.JobItemInWork = new JobItemInWork(nodeproductInstall);
        }

        internal static void Run()
        {
            bool haveErrors = false;
            // Stays true for the first rotate call of the whole run only, not once per command.
            bool forceOnFirstrotate = true;

            foreach (ProcessStartInfo action in m_td.JobItemInWork.SetupCommands.ProcessStartInfo)
            {
                // With three commands, the third (index 2 equals Count - 1) is run with haveErrors
                // already set to true, whatever its exit code.
                if (m_td.JobItemInWork.SetupCommands.ProcessStartInfo.IndexOf(action) == m_td.JobItemInWork.SetupCommands.ProcessStartInfo.Count - 1)
                    haveErrors = true;   //if last item in queue, set the default output text to error.. 

                int processExitCode = 0;
                bool IsOutOfDiskSpace = false;

                try
                {
                    //if defult processing, update job vc node status image..
                    if (m_td.JobItemInWork.Install)
                    {
                        m_form.Invoke(m_td.m_DelegateSetNodeInFocus, m_td.JobItemInWork.JobNodeInstallIndex);               
                        // Disk space is checked only for installs; uninstalls go straight to
                        // launching the command.
                        IsOutOfDiskSpace = workProsess.IsOutOfDiskSpace(action, m_td.JobItemInWork.Installdir);
                    }
                    else
                    {
                        //this is a uninstall;
                        m_form.Invoke(m_td.m_DelegateSelectNodeByTag, m_td.JobItemInWork.JobNodeTag);
                    }
                    if (IsOutOfDiskSpace)
                    {
                        haveErrors = true;
                        m_form.Invoke(m_td.m_UpdateJobStatus, m_td.JobItemInWork.JobProductNameThisSetup + ", insufficent disk space available");
                        m_form.Invoke(m_td.m_DelegateSetNodeStatusIcon, 3, false, true);
                        // These flags tell the caller to retry this item, and they make the
                        // summary branch after the loop run even if this is not the last job item.
                        m_td.RetryLastItem = true;         //retry on low disk space..
                        m_td.BreakInstallLoop = true;
                    }
                    else
                    {
                        Process process = Process.Start(action);

                        // Polls every 400 ms and rotates the job-list icon on each pass, passing
                        // haveErrors so earlier failures stay visible.
                        while (process != null && !process.HasExited)
                        {
                            m_form.Invoke(m_td.m_DelegateRotateProductIconOnJobList, haveErrors, forceOnFirstrotate);
                            forceOnFirstrotate = false;
                            Thread.Sleep(400);
                            if (process.HasExited)
                            {
                                // An exit code of 3010 leaves haveErrors unchanged, while any
                                // unlisted code, such as 1, sets it for this and every later
                                // command in the run.
                                switch (process.ExitCode)
                                {
                                    case 0: //NO_ERROR
                                    case 1641: //ERROR_SUCESS_REBOOT_INITIATED
                                    case 3010: //ERROR_SUCCESS_REBOOT_REQUIRED
                                        break;
                                    default:
                                        haveErrors = true;
                                        break;
                                }
                                processExitCode = process.ExitCode;
                            }
                        }
                        //processed, get exitcode; also of a process that exited before the loop began
                        if (process != null) processExitCode = process.ExitCode;
                        // When Process.Start returned null, the reported exit code stays 0.
                        m_form.Invoke(m_td.m_DelegateGetProcessExitStatus, processExitCode, haveErrors, m_td.JobItemInWork.Install);
                        process?.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // A failing command is reported, and the loop then moves on to the next
                    // command. The message box is used when the form has no window handle to
                    // invoke on.
                    if (m_form.IsHandleCreated) m_form.Invoke(m_td.m_UpdateJobStatus, m_td.JobItemInWork.JobProductNameThisSetup + ", install failed: " + e.Message);
                    else MessageBox.Show(e.Message);
                }
                // Checked outside the try so the remaining commands are skipped after a disk-space
                // shortfall.
                if (IsOutOfDiskSpace) break;
            }

            //last item in queue, get the print summary..
            if (m_td.JobItemInWork.LastJobItemInQueue || m_td.BreakInstallLoop)
            {
                m_form.Invoke(m_td.m_DelegateGetInstallSummary);
            }
            // Invoked on every run, including after a break.
            m_form.Invoke(m_td.m_DelegateTreadFinished, m_td.JobItemInWork.LastButOneJobItemInQueue);
        }

        /// <summary>
        /// Returns true only when costing reports too little space. It returns false for other
        /// actions, other programs, or a path not ending in .msi.
        /// </summary>
        internal static bool IsOutOfDiskSpace(ProcessStartInfo action, string installdir)
        {
            bool result = false;

            //Check disk space before we begin installation (Default only)
            if (m_td.JobItemInWork.SetupCommands.InstallAction == 0 && action.FileName.Equals("msiexec.exe", StringComparison.CurrentCultureIgnoreCase))
            {
                // Keeps the costing session from showing any installer UI.
                Program.Msinstaller.UILevel = MsiUILevel.msiUILevelNone;

                // For arguments /i "setup.msi" /qn, splitting on quotes gives "/i ", "setup.msi"
                // and " /qn", so the path is taken from the second element.
                string s = (action.Arguments.Split('"'))[0].Trim();
                if (s.Equals("/i")) s = (action.Arguments.Split('"'))[1].Trim();      
          
                if (s.EndsWith(".msi", StringComparison.InvariantCultureIgnoreCase))
                {
                    WindowsInstaller.Database database = Program.Msinstaller.OpenDatabase(s, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
                    Session session = Program.Msinstaller.OpenPackage(database, 0);
                    
                    // Overrides INSTALLDIR only when the command line sets it, so the costing
                    // targets the directory the install will use.
                    if (action.Arguments.Contains("INSTALLDIR="))
                    {
                        session["INSTALLDIR"] = installdir;
	                }
                    // The costing actions run in this order before InstallValidate, so
                    // VerifyDiskSpace reflects the computed file costs.
                    session.DoAction("CostInitialize");
                    session.DoAction("FileCost");
                    session.DoAction("CostFinalize");
                    session.DoAction("InstallValidate");
                    result = !session.VerifyDiskSpace;

                    // Releases the COM objects now rather than at garbage collection, starting
                    // with the session that was opened from the database.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(session);
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(database);
                }
            }
            return result;
        }
    }
}
