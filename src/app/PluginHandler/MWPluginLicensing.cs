using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces.Internal;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    /// <summary>
    /// The MWPluginLicensing class is an adapter to
    /// acquire and release licenses for plugins. It 
    /// adapts the license service of the Middlewae.
    /// </summary>
    internal class MWPluginLicensing : IMWPluginLicensing
    {
        #region private fields
        /// <summary>
        /// Instance of the licencing service of the 
        /// Middleware.
        /// </summary>
        private readonly IMWLicenseService _licenseService;

        /// <summary>
        /// A boolean flag indicating if the license 
        /// was acquired.
        /// </summary>
        private bool _isLicensed = false;

        /// <summary>
        /// The license key used to acquire the license.
        /// </summary>
        private string _licenseKey = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Constuctor containing the instance of the
        /// license service of the Middleware.
        /// </summary>
        /// <param name="licenseService">THe instance of the middleware license service.</param>
        internal MWPluginLicensing(IMWLicenseService licenseService)
        {
            _licenseService = licenseService;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Try to acquire a new license.
        /// Note: This method is public since it is provided by an
        /// interface of the library.
        /// </summary>
        /// <param name="licenseKey">The licence key to acquire.</param>
        /// <returns>A bollean flag indicating if the operation is successfull</returns>
        public bool AquireLicense(string licenseKey)
        {
            if (_isLicensed)
            {
                return true;
            }

            if (_licenseService == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initialization");
                return false;
            }

            _isLicensed = _licenseService.GrantLicenseByKey(licenseKey);
            if (_isLicensed)
            {
                VCTracer.Text(SLBTraceLevelProvider.Inf(), "Plugin licence granted: {0}", licenseKey);
                _licenseKey = licenseKey; // remember licensing key ( for cleanup only)
            }
            else
            {
                VCTracer.Text(SLBTraceLevelProvider.T2(), "Could not grant plugin licence: {0}", licenseKey);
                _licenseKey = string.Empty;
            }
            return _isLicensed;
        }

        /// <summary>
        /// Release THe license.
        /// Note: This method is public since it is provided by an
        /// interface of the library.
        /// </summary>
        public void ReleaseLicense()
        {
            if (!_isLicensed)
            {
                return;
            }

            if (_licenseService == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initialization");
                return;
            }

            _licenseService.FreeLicenseByKey(_licenseKey);
            _isLicensed = false;
            _licenseKey = string.Empty;
        }
        #endregion
    }
}
