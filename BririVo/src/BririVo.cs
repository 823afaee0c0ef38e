/*
 * Decides whether the machine is licensed by checking out two features through the Clm licensing
 * library and comparing each license's feature-version date with this assembly's build time.
 * IsValidEnvironment creates and initializes a ClmFactory, passes it to IsValidLicense once per
 * feature, then uninitializes and disposes it. IsValidLicense checks out a feature, parses a date
 * from its version property, logs license details through Trace, and checks the license back in.
 * The build time is the linker timestamp read from the assembly file's PE header.
 */
using Lgs.Licensing.Clm;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace BririVo
{
    public class BririVo
    {
        /// <summary>
        /// Feature names passed to IsValidLicense; both must check out and pass the date test for
        /// IsValidEnvironment to return true.
        /// </summary>
        private static String pcdFeature = "PCD_Maintenance";
        private static String lk2dcFeature = "LKEMU_App.Base";

        /// <summary>
        /// Reads the first 2048 bytes of the file of the assembly whose method calls this; every
        /// caller shown is in this class.
        /// </summary>
        private static DateTime RetrieveLinkerTimestamp()
        {
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }
            // Offset 60 holds the PE header offset, and the COFF timestamp lies 8 bytes past it,
            // after the 4-byte signature, machine and section-count fields, so a header at 128
            // puts the timestamp at bytes 136 to 139. The header must fall within the 2048 bytes
            // read.
            int i = System.BitConverter.ToInt32(b, 60);
            int secondsSince1970 = System.BitConverter.ToInt32(b, i + 8);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Moves the UTC time toward local time by adding only the Hours part of the current
            // zone's offset.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

        private static Conf GetPcdConf()
        {
            Conf licConf = new Conf();
            licConf.AppProduct = "PCD";
            licConf.AppVersion = "2010.0101";
            licConf.AppBuildDate = RetrieveLinkerTimestamp();
            licConf.VMPermittedOperations = ClmOperation.PROFILING;
            licConf.DefaultJob = new ConfJob();
            licConf.DefaultJob.DefaultFeatureVersion = "2011.0101";
            licConf.UrlFNOServices = " https://licensing.license-vendor.example/flexnet/services";

            return licConf;
        }

        /// <summary>
        /// Builds a configuration shaped like GetPcdConf's, with the Lk2Dc product, versions and
        /// service address.
        /// </summary>
        private static Conf GetLk2DcConf()
        {
            Conf licConf = new Conf();
            licConf.AppProduct = "Lk2Dc";
            licConf.AppVersion = "2018.0101";
            licConf.AppBuildDate = RetrieveLinkerTimestamp();
            licConf.VMPermittedOperations = ClmOperation.PROFILING;
            licConf.DefaultJob = new ConfJob();
            licConf.DefaultJob.DefaultFeatureVersion = "2018.0101";
            licConf.UrlFNOServices = "https://licensing-dev.license-vendor.example/flexnet/services";

            return licConf;
        }

        public static bool IsValidEnvironment()
        {
            ClmFactory licCLM = null;

            licCLM = new ClmFactory();

            // Initializes locally with the PCD configuration only when the new factory is not
            // already initialized.
            if (licCLM.FactoryState != ClmFactoryState.Initialized)
            {
                licCLM.InitializeLocal(GetPcdConf(), false);
            }

            // && short-circuits, so the second feature is not checked out when the first check
            // returns false.
            bool ret = IsValidLicense(licCLM, pcdFeature) && IsValidLicense(licCLM, lk2dcFeature);

            licCLM.Uninitialize();

            if (licCLM != null)
            {
                licCLM.Dispose();
            }
            return ret;
        }

        public static bool IsValidLicense(ClmFactory factory, String Feature)
        {
            bool ret = false;
            try
            {
                IClmHandle feature = factory.Clm.CreateFeature(Feature, "1.0");

                IClmHandle lic = null;
                try
                {
                    // Only a successful checkout can set ret to true; otherwise the method returns
                    // false.
                    if (factory.Clm.Checkout(null, feature, 2, null, ClmCheckoutDup.ISV, ref lic))
                    {
                        Trace.TraceInformation("Got the feature");

                        String date = factory.Clm.QueryProperty(lic, "CLM_FEATUREVERSION");
                        // Year comes from characters 0 to 3, month from 5 to 6 and day from 7 to
                        // 8. A value shorter than 9 characters, or with non-digits there, throws;
                        // the inner catch logs it and ret stays false.
                        DateTime smaDate = new DateTime(int.Parse(date.Substring(0, 4)), int.Parse(date.Substring(5, 2)), int.Parse(date.Substring(7, 2)));

                        Trace.TraceInformation("SMA Date: {0}", smaDate.ToString("d"));

                        // The license is accepted only when its date is not earlier than the build
                        // time; the details below are logged either way.
                        if (smaDate < RetrieveLinkerTimestamp())
                        {
                            Trace.TraceInformation("SMA is expired.");
                        }
                        else
                        {
                            ret = true;
                        }

                        String model = "";
                        String info = factory.Clm.QueryProperty(lic, "CLM_LICENSE_TYPE");
                        Trace.TraceInformation("License Type: {0}", info);

                        info = factory.Clm.QueryProperty(lic, "CLM_LICENSE_MODEL");
                        // A model value starting with neither N nor F leaves the logged model
                        // empty.
                        if (info.StartsWith("N"))
                        {
                            model = "Nodelocked";
                        }
                        else if (info.StartsWith("F"))
                        {
                            model = "Floating (Network License)";
                        }
                        Trace.TraceInformation("License Model: " + model);

                        info = factory.Clm.QueryProperty(lic, "CLM_EXPIRATION_DATE");
                        if ("" == info) { info = "Perpetual (no expiration)"; }
                        Trace.TraceInformation("Expiration date: {0}", info);

                        info = factory.Clm.QueryProperty(lic, "CLM_EXTRA_DATA");
                        if ("" == info) { info = "No additional data"; }
                        Trace.TraceInformation("Extra Data: {0}", info);

                        // Checkin and FreeFeature run only after a successful checkout with no
                        // exception before this point.
                        factory.Clm.Checkin(lic);
                        factory.Clm.FreeFeature(feature);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceInformation(e.ToString());
                }
            }
            catch (Exception e)
            {
                // This outer catch logs failures from CreateFeature and from reaching factory.Clm.
                Trace.TraceInformation(e.ToString());
            }
            return ret;

        }
    }
}
