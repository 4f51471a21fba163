/*
 * Runs queued install and removal jobs from Program.JobsInQueueQ one product at a time, either on
 * a worker thread or on the caller's thread. It reports progress through delegate fields that
 * outside code assigns. StartToDoJobs prepares the head of the queue and starts it. The
 * synchronous path runs each setup command of the job in order and hands every exit code to
 * GetProcessExitStatus, which updates the node and the shared Program flags. BreakInstallLoop and
 * RetryLastItem carry state from one job to the next StartToDoJobs call.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.ComponentModel;

namespace MainProg
{
    [Localizable(false)]
    public class ThreadDelegates
    {
        internal bool RunInstallActionStarted;
        /// <summary>
        /// Set when disk space runs out or a command returns 1602. The next StartToDoJobs call with
        /// a non-empty queue clears it and returns false without starting anything.
        /// </summary>
        internal bool BreakInstallLoop;
        internal bool ResumeInstallLoopEnabled;
        /// <summary>
        /// Set on lack of disk space. While set, every StartToDoJobs call restores the last removed
        /// queue item first.
        /// </summary>
        internal bool RetryLastItem;
        /// <summary>
        /// Job run by the synchronous path; GetProcessExitStatus writes its result text, so it must
        /// be set before an exit code arrives.
        /// </summary>
        internal JobItemInWork JobItemInWork;
        internal Thread m_WorkingThread;

        /// <summary>
        /// The methods here invoke these delegates without null checks, so the ones they use must
        /// be assigned before any job runs.
        /// </summary>
        internal delegate void DelegateAddJob(int processExitCode, bool lastJobForThisProduct, bool install);
        internal DelegateAddJob m_DelegateGetProcessExitStatus;      //Ref. class TreeViewInspector
        internal delegate void DelegateUpdateJobStatus(string statusMessage);
        internal DelegateUpdateJobStatus m_UpdateJobStatus;
        public delegate void DelegateTraadFinished(bool lastButOneProductInQueue);
        public DelegateTraadFinished m_DelegateTreadFinished;          //Ref. class TreeViewInspector
        public delegate void DelegateGetInstallSummary();
        public DelegateGetInstallSummary m_DelegateGetInstallSummary;  //Ref. class TreeViewInspector
        public delegate void DelegateRotateProductIconOnJobList(bool rotateRight, bool initRotateIcon);
        public DelegateRotateProductIconOnJobList m_DelegateRotateProductIconOnJobList;
        public delegate void DelegateSetNodeStatusIcon(int SetIconIndex, bool JobSuccess, bool OutOfDiskSpace);
        public DelegateSetNodeStatusIcon m_DelegateSetNodeStatusIcon;
        public delegate void DelegateSetNodeInFocus(int nodeIndex);
        public DelegateSetNodeInFocus m_DelegateSetNodeInFocus;
        public delegate void DelegateSelectNodeByTag(string nodeTag);
        public DelegateSelectNodeByTag m_DelegateSelectNodeByTag;
        public delegate void DelegateSetNodeText(string nodeText);
        public DelegateSetNodeText m_DelegateSetNodeText;
        public delegate void DelegateRemoveCurrentNode();
        public DelegateRemoveCurrentNode m_DelegateRemoveCurrentNode;

        /// <summary>
        /// Returns true once a job has been started or run, and false when the queue is empty or a
        /// pending break was consumed.
        /// </summary>
        internal bool StartToDoJobs(bool useAsyncTread)
        {

            // Clears every product's selection up front, even when no job ends up starting.
            foreach (InstallPackages p in Program.AppConfig.MelvenixInstPkgs)
            {
                p.NodeProp.Checked = false;
            }

			if (Program.JobsInQueueQ.Count() > 0)
			{
				if (BreakInstallLoop)
				{
					BreakInstallLoop = false;
					return false;
				}

                // Flags the head job by queue length: with 1 job it is both last and last-but-one,
                // with 2 only last-but-one, with 3 or more neither.
                if (Program.JobsInQueueQ.Count() <= 1)
                {
                    Program.JobsInQueueQ.Jobs[0].LastProductInQueue = true;
                }
                if (Program.JobsInQueueQ.Count() <= 2)
                {
                    Program.JobsInQueueQ.Jobs[0].LastButOneProductInQueue = true;
                }

				if (RetryLastItem)
				{
					// Puts back the item whose job failed, so that job runs again.
					Program.JobsInQueueQ.RevertRemoveFirstItemInQueue();
				}

                if (useAsyncTread)
                {
                    // The head job is passed as the thread's start argument, and this method
                    // returns while the thread works.
                    m_WorkingThread = new Thread(WorkerThreadFunction);
                    m_WorkingThread.Name = "working " + "" + " ...";
                    m_WorkingThread.Start(Program.JobsInQueueQ.FirstInQueue);
                }
                else
                {
                    // Blocks until every command of the job has finished or disk space runs out.
                    RunSyncronousInstallOrUpdate(Program.JobsInQueueQ.FirstInQueue);
                }
				return true;
			}
			return false;
		}

        private void RunSyncronousInstallOrUpdate(Utils.JobInQueue applicationToInstall)
        {
            this.JobItemInWork = new JobItemInWork(applicationToInstall);
            // Writes the product prefix only when there are commands; the line is finished after
            // the last command.
            if (JobItemInWork.SetupCommands.ProcessStartInfo.Count > 0)
            {
                Program.writeToOutput.Write(JobItemInWork.LastJobPrePart + ": " + InstallPackage.GetProductNameExMelvenixSoftware(JobItemInWork.JobProductNameThisSetup));
            }

            foreach (ProcessStartInfo psi in JobItemInWork.SetupCommands.ProcessStartInfo)
            {
                // A command is last when its index equals Count - 1. With 3 commands, only index 2
                // triggers the node update and the end of the output line.
                bool lastJobForThisProduct = (JobItemInWork.SetupCommands.ProcessStartInfo.IndexOf(psi) == JobItemInWork.SetupCommands.ProcessStartInfo.Count - 1);
                bool outOfDiskspace = workProsess.IsOutOfDiskSpace(psi, JobItemInWork.Installdir);
                
                // Marks the job failed and sets break and retry, so the next StartToDoJobs call
                // stops and a later call reruns this job.
                if (outOfDiskspace)
                {
                    Program.writeToOutput.WriteLine(", insufficent free disk space available");
                    BreakInstallLoop = true;
                    RetryLastItem = true;
                    Program.JobsInQueueQ.setLastJobSuccess = false;
                    Program.OutOfDiscSpace = true;
                }
                else
                {
                    Process process = Process.Start(psi);
                    // Process.Start can return null when no new process is started; the exit
                    // status is then not reported.
                    if (process != null)
                    {
                        process.WaitForExit();
                        this.GetProcessExitStatus(process.ExitCode, lastJobForThisProduct, applicationToInstall.Install);
                        process.Dispose();
                    }
                }
                if (lastJobForThisProduct)
                {
                    if (JobItemInWork.JobActionResultString.Length > 0)
                    {
                        Program.writeToOutput.WriteLine(", " + JobItemInWork.JobActionResultString.ToLower());
                    }
                    else
                    {
                        Program.writeToOutput.WriteLine("");
                    }
                }
                // Breaks only after the output line is finished, so the remaining commands of this
                // job are skipped.
                if (outOfDiskspace) 
                {
                    break;
                }
            }


        }

        internal void UpdateJobStatus(string statusMessage)
        {
            // Shows the installing icon together with the given message on the current node.
            this.m_DelegateSetNodeStatusIcon.Invoke((int)NodeiconIndex.Installing, false, false);
            this.m_DelegateSetNodeText.Invoke(statusMessage);
        }

        internal void GetProcessExitStatus(int exitCode, bool lastJobForThisProduct, bool install)
        {
            
            // 0, 1641 and 3010 count as success; 1641 and 3010 also raise the program-wide reboot
            // flag.
            if (exitCode == 1641 || exitCode == 3010)
                Program.ErrorSuccessRebootRequired = true;

            if ((exitCode == 0 || exitCode == 1641 || exitCode == 3010))
            {
                // On success only the last command changes the node: an install gets the blue
                // checked icon and a removal deletes the node.
                if (lastJobForThisProduct)
                {
                    if (install == true)
                    {
                        m_DelegateSetNodeStatusIcon.Invoke((int)NodeiconIndex.CheckedBlue, true, false);
                    }
                    else
                    {
                        m_DelegateRemoveCurrentNode.Invoke();
                    }
                }
                return;
            }

			//Error handling
            m_DelegateSetNodeStatusIcon.Invoke((int)NodeiconIndex.Installing, false, false);
			// 1602 is reported as a cancel and stops the loop. Any other code gives text such as
			// "<job> failed, return code: 5" and lets the loop go on; both set
			// BAnyInstallerErrors.
			if (exitCode == 1602)
			{
				this.BreakInstallLoop = true;
				JobItemInWork.JobActionResultString = JobItemInWork.LastJobToDo.ToLower() + " canceled by user";
			}
			else
			{
				JobItemInWork.JobActionResultString = JobItemInWork.LastJobToDo + " failed, return code: " + exitCode;
			}
			if (JobItemInWork.JobActionResultString.Length > 0)
			{
                this.m_DelegateSetNodeText.Invoke(JobItemInWork.JobProductNameThisSetup + ", " + JobItemInWork.JobActionResultString);
			}
			Program.BAnyInstallerErrors = true;
		}
        /// <summary>
        /// Casts the start argument back to the queued job and builds a workProsess from it. The
        /// instance is not kept, and Run is called as a static member.
        /// </summary>
        private static void WorkerThreadFunction(object workerJobInQueue)
        {
            new workProsess((Utils.JobInQueue)workerJobInQueue);
            workProsess.Run();
        }
    }
}
