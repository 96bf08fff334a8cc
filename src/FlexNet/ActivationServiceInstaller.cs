/*
 * Installs and uninstalls the FlexNet Publisher Activation Service through FNP_Act_Installer,
 * passing the company and product names from CommonLibrary. After each native call, the
 * installer's last error is read and cast to InstallationCodes. Depending on the call's result and
 * that code, each method either throws InstallError, passes a formatted message to
 * CommonLibrary.SaveProductName, or returns quietly.
 */
using System;
using System.Runtime.InteropServices;

namespace FlexNet
{
    internal class ActivationServiceInstaller
    {
        /// <summary>
        /// The install and uninstall calls count only a returned byte equal to 1 as success, and
        /// any other value as failure.
        /// </summary>
        private const uint Success = 1;
        private const uint Failure = 2;

        [DllImport("FNP_Act_Installer", CallingConvention = CallingConvention.Cdecl,CharSet = CharSet.Ansi)]
        private static extern byte fnpActSvcInstallWin(string publisher, string product);

        [DllImport("FNP_Act_Installer", EntryPoint = "fnpActSvcUninstallWin", CharSet = CharSet.Ansi)]
        private static extern byte fnpActSvcUninstallWin(string publisher, string product);

        [DllImport("FNP_Act_Installer", EntryPoint = "fnpActSvcGetLastErrorWin", CharSet = CharSet.Ansi)]
        private static extern UInt32 fnpActSvcGetLastErrorWin();

        public static void Install()
        {
            bool flag = fnpActSvcInstallWin(CommonLibrary.GetCompanyName(), CommonLibrary.GetProductName()) == Success;
            // The last error is read even when the install succeeded, so the switch below always
            // has a code to inspect.
            InstallationCodes error = (InstallationCodes)((int)fnpActSvcGetLastErrorWin());

            // A failed install throws only when its code is below a threshold read from
            // ResourceArrays. A failure with a code at or above that threshold falls through to
            // the switch instead.
            if (!flag && (int)error < ResourceArrays.GetInt32Element(319))
            {
                throw new InstallError(CommonLibrary.GetEnumDescription(error));
            }

            // These three codes finish without a message, and any other code, whether or not the
            // install succeeded, formats its description into the message.
            switch (error)
            {
                case InstallationCodes.NoAdditionalInfo:
                case InstallationCodes.DriverUpdatePending:
                case InstallationCodes.RebootRequired:
                    break;
                default:
                    CommonLibrary.SaveProductName(String.Format("There was an error installing the FlexNet Publisher Activation Service. {0}",
                                                                     CommonLibrary.GetEnumDescription(error)));
                    break;

            }

        }

        public static void Uninstall()
        {
            bool flag = fnpActSvcUninstallWin(CommonLibrary.GetCompanyName(), CommonLibrary.GetProductName()) == Success;
            InstallationCodes error = (InstallationCodes)((int)fnpActSvcGetLastErrorWin());

            // Unlike Install, every failed uninstall throws, whatever the code.
            if (!flag)
            {
                throw new InstallError(CommonLibrary.GetEnumDescription(error));
            }

            // After a successful uninstall, any nonzero last-error code still produces a message.
            if ((int)error != 0)
            {
                CommonLibrary.SaveProductName(String.Format("There was an error uninstalling the FlexNet Publisher Activation Service. {0}",
                                                                 CommonLibrary.GetEnumDescription(error)));
            }
        }
    }

    /// <summary>
    /// Exception thrown while attempting to install system service
    /// </summary>
    internal class InstallError : Exception
    {
        public InstallError() : base()
        {

        }

        public InstallError(string message) : base(message)
        {

        }
    }
}
