using System;
using System.Windows.Forms;
using Microsoft.Win32;
using log4net;
using ZalriLio.Licensing.Client;
using ZalriLio.Licensing.Client.Providers;
using ZalriLio.Licensing.Client.UI;
using App.Licensing.Activation2;
using App.Resources;
using AppSupport;
using Reflector.Application.Logging;

namespace Reflector.Application.Licensing
{
    /// <summary>
    /// Holds the licence state of Reflector and runs the trial, activation and
    /// deactivation dialog boxes.
    /// </summary>
    static internal class TheBouncer 
    {
        
        #region Variables

        // Security
        internal static BouncerParms Parms { get; set; }

        // This is used to determine if the user agreed the Licence
        // at least one time for all .NET versions
        const string c_AgreedToLicence = @"Agreed to licence";

        // Logging
        static readonly ILog s_Log = LogService.GetLogger(StringTable2.TextAt48820Len76());

        // Lock Object
        static readonly Object s_Lock = new Object();

        //Licence manager variables
        static Licence s_Licence;
        /// <summary>
        /// Starts at None, so nothing is enabled until UpdateLicenseInfo runs. The checks below
        /// compare editions with &lt; and &lt;=, so they depend on the Edition enum's declared
        /// order, with None lowest and VSPro highest.
        /// </summary>
        static Edition s_Edition = Edition.None;
        #endregion

        #region Methods

        /// <summary>
        /// Shows the fatal message logs and closes the application
        /// </summary>
        /// <param name="message"></param>
        static void CrackOpenASixPackOfFail(string message)
        {
            // Application.Exit returns to the caller rather than ending the process here, so every
            // caller still has to return a fallback value afterwards.
            s_Log.Fatal(message);

            // Close the Application if we didn't close it yet.
            System.Windows.Forms.Application.Exit();
        }

        #endregion

        #region License

        private static LicenceEngine s_liceneEngine;

        /// <summary>
        /// Instance of LicenceEngine that can give you a licence (if you're allowed
        /// to have one).
        /// </summary>
        internal static LicenceEngine LicenceEngine
        {
            get
            {
                // The lock makes sure only one engine is created, even when several threads ask
                // for it first at the same time.
                lock (s_Lock)
                {
                    // Create the Licence Engine
                    if (s_liceneEngine == null)
                    {
                        s_liceneEngine = new LicenceEngine(
                            new HkCuRegistryProvider(),
                            new UserFileSystemProvider(),
                            new DefaultLicenceValidator(),
                            new ClockProvider());
                    }
                    return s_liceneEngine;
                }
            }
        }

        /// <summary>
        /// The current license
        /// </summary>
        internal static Licence Licence
        {
            get
            {
                try
                {
                    lock (s_Lock)
                    {
                        if (s_Licence == null)
                        {
                            LicenceEngine licenceEngine = LicenceEngine;
                            // The request is queued before CreateLicence, and both calls pass the
                            // same product number, title, major version and string. These must
                            // stay in step, or the licence may be created for a different request
                            // than the one queued.
                            licenceEngine.QueueLicenceRequest(
                                24,
                                AssemblyInfo.GetTitle(),
                                7, 0,
                                new Guid(StringTable2.TextAt68282Len76()),
                                30,
                                StringTable2.TextAt67074Len76());

                            s_Licence = licenceEngine.CreateLicence(
                                24,
                                AssemblyInfo.GetTitle(),
                                7,
                                StringTable2.TextAt67074Len76());
                        }
                        // The licence is cached until a wizard sets s_Licence to null, which makes
                        // the next read build it again from the engine.
                        return s_Licence;
                    }
                }
                catch (Exception)
                {
                    // After a failure this returns null, so callers that dereference Licence
                    // directly will throw.
                    CrackOpenASixPackOfFail(StringTable2.TextAt65596Len114());

                    return null;
                }
            }
        }
        
        /// <summary>
        /// Instantiates the licensing system (creating a LicenceEngine) and works through
        /// trial and activate dialog boxes.
        /// 
        /// Return true if the user provides the correct license or a decent edition/editions.
        /// </summary>
        /// <returns></returns>
        static internal bool CheckLicence(IWin32Window owner, Edition requiredEdition, IServiceProvider serviceProvider)
        {
            try
            {
                //Show the dialog box if Edition is not enough
                //... for the requested addin
                lock (s_Lock)
                {
                    // Thanks to short-circuiting, Licence is only read when the current edition is
                    // too low. The lock stays held while the modal trial form is open.
                    if ((s_Edition < requiredEdition) && !Licence.IsLicensed())
                    {
                        // show the Get Started dialog box to show the activation window then
                        using (TrialForm get_started_dialog = new TrialForm(serviceProvider))
                        {
                            // pass default values
                            get_started_dialog.Licence = Licence;
                            get_started_dialog.BuyNowUrl = StringTable2.TextAt63694Len82();
                            get_started_dialog.FindOutMoreUrl = StringTable2.TextAt61852Len92();
                            get_started_dialog.EulaUrl = StringTable2.TextAt60646Len106();
                            get_started_dialog.EvaluationSurveyUrl = StringTable2.TextAt58890Len102();
                            get_started_dialog.ThankYouText = Parms.ThankYouText;
                            get_started_dialog.SloganText = Parms.SloganText;
                            get_started_dialog.WindowTitle = Parms.WindowTitle;
                            get_started_dialog.Icon = Parms.Icon;
                            // Passing false only reads the registry flag; it is written further
                            // down, and only once the form has been closed without Cancel.
                            get_started_dialog.LicenceAcceptedBefore = AgreedToLicence(false); //Reads if set, but also doesn't set it!

                            // A cancelled form returns before UpdateLicenseInfo, so s_Edition
                            // keeps its earlier value.
                            if (DialogResult.Cancel == get_started_dialog.ShowDialog(owner))
                            {
                                //Return early in the event of no Licence
                                return false;
                            }
                            // mark that we have agreed to the licence - because the trial form was shown.
                            AgreedToLicence(true);

                        }
                    }
                    // This runs whether or not the form was shown, so s_Edition always reflects
                    // the licence when the method finishes normally.
                    UpdateLicenseInfo();
                }
            }
            catch (Exception)
            {
                CrackOpenASixPackOfFail(StringTable2.TextAt57366Len114());
            }
            // This is also reached after a caught failure, in which case it reports whatever
            // edition was last computed.
            return s_Edition >= requiredEdition;
        }
        #endregion License

        #region Activate_MSIs

        /// <summary>
        /// This is an activate entry point that is designed to be used from the command-line.
        /// This could be used by someone constructing an MSI or creating a configuration file.
        /// </summary>
        /// <param name="agreedToEula">Must be 'true', which means you've agreed to the
        /// Reflector EULA</param>
        /// <param name="serialNumber">Must be non-null string of an appropriate type
        /// for the plugin.</param>
        /// <exception cref="ProductActivationException">Fails to
        /// activate for some reason or other; the exception message tells what went wrong.</exception>
        internal static void CommandLineActivate(bool agreedToEula, string serialNumber)
        {
            // The EULA check comes first, so a missing serial number is never reported while the
            // EULA is still unagreed.
            if (!agreedToEula)
                throw new ProductActivationException(Licensing.TheBouncerStrings.Err_MustAgreeToEula);

            // A null serial and a blank serial give the same message, both formatted with an empty
            // string.
            if (serialNumber == null)
                throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_InvalidSerialNumber, ""));

            if (serialNumber.Trim().Length == 0)
                throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_InvalidSerialNumber, string.Empty));

            // Unlike the wizard methods, this path does not take s_Lock.
            try
            {
                Licence licence = Licence;
                LicenceEngine licenceEngine = LicenceEngine;
                ActivationViaProxyEngine engine = new ActivationViaProxyEngine(licenceEngine, licence, new RegistryProvider());
                
                // The edition is refreshed before throwing, so that EditionString in the message
                // shows the current licence.
                if (licence.IsLicensed())
                {
                    UpdateLicenseInfo();

                    throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_AlreadyActivated, EditionString));
                }

                engine.ActivateFromWebService(serialNumber);

                // The web call can return without licensing the product, so the state has to be
                // checked again afterwards.
                if (!licence.IsLicensed())
                    throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_FailedToActivateNotADannyLeRueWhy));

                UpdateLicenseInfo();
            }
            catch (ProductActivationException)
            {
                // Our own exceptions are rethrown unchanged, so that only unexpected ones get
                // wrapped below with their message.
                throw;
            }
            catch (Exception ex)
            {
                throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_FailedToActivate, ex.Message), ex);
            }
        }

        /// <summary>
        /// This is a deactivate entry point that is designed to be used from the command-line.
        /// This could be used by someone constructing an MSI or creating a configuration file.
        /// </summary>
        /// <exception cref="ProductActivationException">Fails to
        /// deactivate for some reason or other; the exception message tells what went wrong.</exception>
        internal static void CommandLineDeactivate()
        {
            try
            {
                Licence licence = Licence;
                LicenceEngine licenceEngine = LicenceEngine;
                DeactivationViaProxyEngine engine = new DeactivationViaProxyEngine(licenceEngine, licence, new RegistryProvider());

                // A missing serial number is reported before the activation state is checked.
                if (string.IsNullOrEmpty(licence.SerialNumber))
                    throw new ProductActivationException(Licensing.TheBouncerStrings.Err_DeactivateNoValidSerialNumber);

                if (!licence.IsLicensed())
                    throw new ProductActivationException(Licensing.TheBouncerStrings.Err_DeactivateNotActivated);

                engine.DeactivateFromWebService();

                // The edition is refreshed even if deactivation did not take effect. The check
                // below then reports that case.
                UpdateLicenseInfo();

                if (licence.IsLicensed())
                    throw new ProductActivationException(Licensing.TheBouncerStrings.Err_UnableToDeactivateNotADannyLeRueWhy);
            }
            catch (ProductActivationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ProductActivationException(string.Format(Licensing.TheBouncerStrings.Err_UnableToDeactivate, ex.Message), ex);
            }
        }

        /// <summary>
        /// Shows the activation wizard for entering a serial number.
        /// </summary>
        /// <param name="owner"></param>
        internal static void EnterSerialNumber(IWin32Window owner)
        {
            try
            {
                lock (s_Lock)
                {
                    ActivationViaProxyEngine activationEngine = new ActivationViaProxyEngine(LicenceEngine, Licence, new RegistryProvider());
                    using (ActivationWizard activation_wizard = new ActivationWizard())
                    {
                        activation_wizard.Show(owner, activationEngine, Parms.Icon);
                        // Clearing the cache makes the next read of Licence load the newly
                        // activated state instead of the object held before.
                        if (activation_wizard.Completed)
                            s_Licence = null;
                    }
                    // This runs even if the wizard was cancelled, so s_Edition still matches the
                    // licence.
                    UpdateLicenseInfo();
                }
            }
            catch (Exception)
            {
                CrackOpenASixPackOfFail(StringTable2.TextAt54352Len114());
            }
        }

        /// <summary>
        /// Shows the deactivation wizard and then checks the licence again.
        /// Returns false if the licence check fails afterwards.
        /// </summary>
        /// <returns></returns>
        internal static bool DeactivateSerialNumber(IWin32Window owner, IServiceProvider serviceProvider)
        {
            bool returnValue = true;
            try
            {
                lock (s_Lock)
                {
                    DeactivationViaProxyEngine deactivationEngine = new DeactivationViaProxyEngine(LicenceEngine, Licence, new RegistryProvider());
                    using (DeactivationWizard deactivation_wizard = new DeactivationWizard())
                    {
                        deactivation_wizard.Show(owner, deactivationEngine, Parms.Icon);
                        // The cache is cleared only when the wizard completed, so the licence is
                        // then reloaded.
                        if (deactivation_wizard.Completed)
                            s_Licence = null;
                    }

                    // The edition needs to be reset to none.
                    s_Edition = Edition.None;

                    // Since s_Edition is now None, this shows the trial form again whenever the
                    // licence is no longer licensed. A cancelled form makes this method return
                    // false.
                    if (!CheckLicence(owner, Edition.Standard, serviceProvider))
                        returnValue = false;
                }
            }
            catch (Exception)
            {
                CrackOpenASixPackOfFail(StringTable2.TextAt52816Len114());
            }
            return returnValue;
        }
        #endregion

        #region Licence Information Update

        /// <summary>
        /// This runs after UpdateEnabledFeatureSet and only changes s_Edition for the evaluation
        /// edition string or an empty one. For those two it gives the same result as
        /// GetLicenseEdition.
        /// </summary>
        private static void UpdateIsEvaluation()
        {
            string edition = Licence.Edition.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            if (edition == StringTable2.TextAt6868Len20() || edition == "")
            {
                s_Edition = (Licence.Status == LicenceStatus.EvaluationGrace ? Edition.Evaluation : Edition.None);
            }
        }

        internal static bool IsEvaluation
        {
            get
            {
                // This is true for any edition at or above Evaluation, so paid editions count as
                // well.
                return Edition.Evaluation <= s_Edition;
            }

        }

        /// <summary>
        /// Checks the license and returns if you're good to go for this AppDomain
        /// </summary>
        /// <returns>Returns true if Reflector is found to be in evaluation or in a licensed edition</returns>
        internal static bool CheckIsEvaluationOrLicensed()
        {
            switch (GetLicenseEdition())
            {
                case Edition.Evaluation:
                case Edition.Standard:
                case Edition.VS:
                case Edition.VSPro:
                    return true;
                default:
                    return false;
            }
        }

        private static Edition GetLicenseEdition()
        {
            // ToLower would throw if Licence.Edition were null. The comparison uses the invariant
            // culture so that results do not depend on the user's locale.
            string edition = Licence.Edition.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            if (edition == StringTable2.TextAt6868Len20() || edition == "")
            {
                if (Licence.Status == LicenceStatus.EvaluationGrace)
                    return Edition.Evaluation;
            }
            else if (edition == StringTable2.TextAt51156Len10())
            {
                // Named editions are also granted during the evaluation grace status, not only
                // once licensed.
                if (Licence.IsLicensed() || Licence.Status == LicenceStatus.EvaluationGrace)
                    return Edition.VSPro;
            }
            else if (edition == StringTable2.TextAt28634Len4())
            {
                if (Licence.IsLicensed() || Licence.Status == LicenceStatus.EvaluationGrace)
                    return Edition.VS;
            }
            else if (edition == StringTable2.TextAt6378Len16())
            {
                if (Licence.IsLicensed() || Licence.Status == LicenceStatus.EvaluationGrace)
                    return Edition.Standard;
            }
            // An unknown edition string, or a known one whose licence is not valid, disables all
            // features.
            return Edition.None;
        }

        private static void UpdateEnabledFeatureSet()
        {
            s_Edition = GetLicenseEdition();
        }

        /// <summary>
        /// Indicates that addins taking advantage of the Visual Studio hooks are allowed to
        /// load and run.
        /// </summary>
        internal static bool EnableVSFeatures
        {
            get
            {
                return Edition.VS <= s_Edition;
            }
        }

        internal static bool EnableProFeatures
        {
            get { return Edition.VSPro <= s_Edition; }
        }

        internal static bool EnableBundleFeatures
        {
            get { return Edition.VSPro <= s_Edition; }
        }

        /// <summary>
        /// The current permissions in terms of edition (Standard, VS, Pro)
        /// </summary>
        internal static Edition Edition
        {
            get { return s_Edition; }
        }

        /// <summary>
        /// A string representing the Edition
        /// </summary>
        public static string EditionString
        {
            get
            {
                switch (s_Edition)
                {
                    case Edition.Evaluation:
                        return StringTable2.DecodeSegment205();
                    case Edition.None:
                        return StringTable2.DecodeSegment206();
                    case Edition.Standard:
                        return StringTable2.DecodeSegment207();
                    case Edition.VS:
                        return StringTable2.DecodeSegment208();
                    case Edition.VSPro:
                        return StringTable2.TextEditionPro();
                    default:
                        return StringTable2.DecodeSegment204();
                }
            }

        }

        /// <summary>
        /// The feature set must be computed first, because UpdateIsEvaluation may overwrite
        /// s_Edition after it.
        /// </summary>
        private static void UpdateLicenseInfo()
        {
            UpdateEnabledFeatureSet();
            UpdateIsEvaluation();
        }

        private static bool AgreedToLicence(bool setIfUnset)
        {
            try
            {
                // CreateSubKey creates the key if it is missing, so even a read-only call may
                // write to HKCU.
                RegistryKey license_registry_key = Registry.CurrentUser.CreateSubKey(ProductInfo.GetProductName());

                object licence_accepted_value = license_registry_key.GetValue(c_AgreedToLicence);
                string licence = StringTable2.TextAt3636Len2();
                // A value that is not a string makes the cast throw. The catch below turns that
                // into false.
                if (licence_accepted_value != null && (string)licence_accepted_value == licence)
                {
                    return true;
                }

                if (setIfUnset)
                {
                    // The value is written only when it is not already set, and the method still
                    // returns false on the call that writes it.
                    license_registry_key.SetValue(c_AgreedToLicence, licence);
                }
                return false;
            }
            catch (Exception)
            {
                //Can't read registry, unable to succeed.
                return false;
            }
        }
        #endregion
    }
}
