/*
 * Serves company logo images, keyed by AA code, as PNG-encoded byte arrays read from the folder
 * that the location manager reports. Each public getter builds a file name from the code's value
 * and passes it to ExtractFile with its own cache, so normal and white logos are cached apart. The
 * first request for a code reads and re-encodes the file. Later requests for that code return the
 * cached array without touching the disk.
 */
using System.Collections.Generic;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Types.CLIQ;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Branding
{
    using Interfaces;
    using System.IO;
    using System.Windows.Media.Imaging;

    public class BrandingManager : ManagerBase, IBrandingManager
    {
        #region Members
        private const string Constant_Extension = ".PNG";
        private const string Constant_CompanyLogo = "AACompanyLogo_";
        private const string Constant_CompanyLogoWhite = "AACompanyLogoWhite_";

        /// <summary>
        /// Caches keyed by the code's Value. An entry is added once per code and is never removed
        /// or refreshed.
        /// </summary>
        private readonly Dictionary<CLIQAACode, byte[]> _aaCompanyLogos = new Dictionary<CLIQAACode, byte[]>();
        private readonly Dictionary<CLIQAACode, byte[]> _aaCompanyLogosWhite = new Dictionary<CLIQAACode, byte[]>();

        /// <summary>
        /// Resolved when the instance is created, so ILocationManager must already be registered
        /// with the service locator at that point.
        /// </summary>
        private readonly ILocationManager _locationManager = ServiceLocator.Current.GetService<ILocationManager>();

        #endregion

        #region Constructors

        public BrandingManager() : base()
        {
            
        }

        #endregion

        #region Properties

        private ILocationManager LocationManager => _locationManager;
        #endregion

        #region Methods

        public byte[] GetAACompanyLogo(AACode aaCode)
        {
            // A code whose value is 7 gives "AACompanyLogo_7.PNG" inside the logos folder.
            var logoPath = Path.Combine(LocationManager.GetAACompanyLogosLocation(),
                Constant_CompanyLogo + ((byte) aaCode.Value) + Constant_Extension);

            return ExtractFile(logoPath, _aaCompanyLogos, aaCode, false);
        }

        public byte[] GetAACompanyLogoWhite(AACode aaCode)
        {
            var logoPath = Path.Combine(LocationManager.GetAACompanyLogosLocation(),
                Constant_CompanyLogoWhite + ((byte) aaCode.Value) + Constant_Extension);

            return ExtractFile(logoPath, _aaCompanyLogosWhite, aaCode, true);
        }

        private byte[] ExtractFile(string filePath, Dictionary<CLIQAACode, byte[]> imagesDict, AACode aaCode, bool isWhite)
        {
            byte[] fileBytes;
            // On a cache hit the stored array itself is returned, so every caller for that code
            // gets the same array instance.
            if (!imagesDict.TryGetValue(aaCode.Value, out fileBytes))
            {

                    // If the code has no file, the code 0 file of the same colour is used instead,
                    // for example "AACompanyLogoWhite_0.PNG" when isWhite is true.
                    if (!File.Exists(filePath))
                    {
                    if (isWhite)
                    {
                        filePath = Path.Combine(LocationManager.GetAACompanyLogosLocation(),
                            Constant_CompanyLogoWhite + ((byte)0) + Constant_Extension);
                    }
                    else
                    {
                        filePath = Path.Combine(LocationManager.GetAACompanyLogosLocation(),
                            Constant_CompanyLogo + ((byte)0) + Constant_Extension);
                    }
                }

                    var LogoBitmapImage = new BitmapImage(new System.Uri(filePath));

                    // Re-encoding through PngBitmapEncoder makes the returned bytes PNG data built
                    // from the decoded image, whatever the file held.
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(LogoBitmapImage));

                    using (var ms = new MemoryStream())
                    {
                        encoder.Save(ms);
                        fileBytes = ms.ToArray();
                    }

                // Stored under the requested code even when the fallback file was used, so later
                // calls for that code keep returning the fallback without checking the disk again.
                imagesDict.Add(aaCode.Value, fileBytes);
            }

            return fileBytes;

        }
        #endregion

    }
}
