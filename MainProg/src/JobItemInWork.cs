/*
 * Turns one queued job into the working data the installer uses while that job runs: product name,
 * install directory, queue-position flags and the command set to execute. Whether install or
 * uninstall commands are fetched depends on the queue-wide mode flag, not on the job's own action.
 * The action of the chosen command set also supplies the noun and participle shown for the job.
 */
namespace MainProg
{
    using System.ComponentModel;

    using SetupConst;

    [Localizable(false)]
    internal class JobItemInWork
    {
        public enum InstallAction
        {
            Install,
            Uninstall,
            Upgrade,
            Downgrade,
            Unknown
        }

        /// <summary>
        /// Only one of JobNodeInstallIndex and JobNodeTag is filled: the index in install mode, the
        /// tag in uninstall mode; the other keeps its default.
        /// </summary>
        public readonly string JobProductNameThisSetup;
        public readonly bool LastButOneJobItemInQueue;
        public readonly bool LastJobItemInQueue;
        public readonly int JobNodeInstallIndex;
        public readonly string JobNodeTag;
        /// <summary>
        /// Copied from the queue-wide InstallAction flag when the job is created.
        /// </summary>
        internal bool Install { get; set; }


        /// <summary>
        /// Noun for the action of SetupCommands; an Unknown action yields an empty string.
        /// </summary>
        internal string LastJobToDo
        {
            get
            {
                switch (this.SetupCommands.InstallAction)
                {
                    case InstallAction.Install: return "Installation";
                    case InstallAction.Uninstall: return "Uninstallation";
                    case InstallAction.Downgrade: return "Downgrade";
                    case InstallAction.Upgrade: return "Upgrade";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Participle form of the same mapping as LastJobToDo, empty for Unknown.
        /// </summary>
        internal string LastJobPrePart
        {
            get
            {
                switch (this.SetupCommands.InstallAction)
                {
                    case InstallAction.Install: return "Installing";
                    case InstallAction.Uninstall: return "Uninstalling";
                    case InstallAction.Downgrade: return "Downgrading";
                    case InstallAction.Upgrade: return "Upgrading";
                    default:
                        return "";
                }
            }
        }

        internal InstallPackages.JobStartInfo SetupCommands { get; private set; }
        internal string Installdir { get; private set; }

        /// <summary>
        /// Starts empty; nothing in this class writes to it after construction.
        /// </summary>
        internal string JobActionResultString = "";

        public JobItemInWork(Utils.JobInQueue jobIn)
        {
            this.JobProductNameThisSetup = jobIn.ProductNameInThisSetup;
            this.Installdir = jobIn.JinstallPackage.GetInstalldirDefaultOrCusom;
            this.Install = Program.JobsInQueueQ.InstallAction;
            if (this.Install)
            {
                this.SetupCommands = jobIn.JinstallPackage.SetupCommands();
                this.JobNodeInstallIndex = jobIn.NodeIndex;
            }
            else
            {
                // InstalledIndex tells the package which installed entry the uninstall commands
                // are built for.
                this.SetupCommands = jobIn.JinstallPackage.UninstallCommands(jobIn.InstalledIndex);
                this.JobNodeTag = jobIn.NodeTag;
            }

            this.LastJobItemInQueue = jobIn.LastProductInQueue;
            this.LastButOneJobItemInQueue = jobIn.LastButOneProductInQueue;
        }
    }
}
