/*
 * Registry, string and time helpers for the installer. The instance GUID lookups each try a fixed
 * series of Uninstall registry keys in order and stop at the first key that yields a match,
 * handing the scan to GetGUID or GetGUID2. ConvertToUnsecureString copies a SecureString out of
 * unmanaged memory and shifts every character. FileTimeStamp and DomainName build plain strings
 * from the clock and the computer's domain.
 */
using System;
using System.Security;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Security.Principal;
using System.Net.Sockets;
using System.Collections.Generic;

namespace WPFInstaller.Utils.Installation
{
    public static class StringUtils
    {

        /// <summary>
        /// Returns the computer's domain name, or an empty string when Domain.GetComputerDomain
        /// throws, as it does on a machine that is not joined to a domain.
        /// </summary>
        public static string DomainName()
        {
            string domainName = "";
            try
            {
                domainName = Domain.GetComputerDomain().Name;
            }
            catch
            {

            }
            return domainName;
        }


        /// <summary>
        /// Copies the SecureString into unmanaged Unicode memory, reads it back as a string, and
        /// lowers every character code by 5. For example, 'f' (102) becomes 'a' (97), and codes
        /// below 5 wrap to the top of the char range. The finally block zeroes and frees the
        /// unmanaged copy even if a later step throws.
        /// </summary>
        public static string ConvertToUnsecureString(SecureString secstrPassword)
        {
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secstrPassword);
                string sEncrypt = Marshal.PtrToStringUni(unmanagedString);

                String sTemp = "";
                for (int i = 0; i < sEncrypt.Length; i++)
                {
                    char c = sEncrypt[i];
                    c = (char)(c - 5);
                    sTemp = sTemp + c;
                }
                return sTemp;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
            
        }

        /// <summary>
        /// Joins year, month and day, a hyphen, then the 24-hour hour, minute and second, each
        /// padded to at least two digits; 9:05:02 gives 090502 after the hyphen.
        /// </summary>
        public static string FileTimeStamp()
        {
            return DateTime.Now.Year.ToString("D2") +
                DateTime.Now.Month.ToString("D2") +
                DateTime.Now.Day.ToString("D2") +
                "-" + DateTime.Now.Hour.ToString("D2") +
                DateTime.Now.Minute.ToString("D2") +
                DateTime.Now.Second.ToString("D2");
        }

        /// <summary>
        /// Tries the current-user Uninstall key, then the WOW6432Node one under local machine, then
        /// local machine's own. It returns the first subkey name whose DisplayName equals product
        /// exactly, or an empty string; each later lookup runs only while result is still empty.
        /// </summary>
        public static string GetGUID(string product)
        {
            string result = "";

            result = result == "" ? GetGUID(product, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result == "" ? GetGUID(product, Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result == "" ? GetGUID(product, Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            return result;
        }

        /// <summary>
        /// The first three lookups search for TelerikBI in the process's default registry view.
        /// Only if all of them find nothing does it search for SQLExpress through explicit 64-bit
        /// views. OpenBaseKey with an explicit view is what forces the 64-bit view.
        /// </summary>
        public static List<string> GetDBInstanceGUID()
        {
            List<string> result = new List<string>();
            string registrykeyname = @"Software\Microsoft\Microsoft SQL Server";
            string product = @"TelerikBI";
            string registrykeyname32 = @"Software\Microsoft\Microsoft SQL Server";
            string product32 = @"SQLExpress";
            RegistryKey CUkey64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            RegistryKey LMkey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            // result starts empty, so this first lookup always runs; each following line runs only
            // while nothing has matched.
            result = result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) :result;

            // registrykeyname32 holds the same text as registrykeyname, so both halves require the
            // same InstallLocation value.
            result = result.Count == 0 ? GetGUID2(product32, registrykeyname32, CUkey64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product32, registrykeyname32, LMkey64.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product32, registrykeyname32, LMkey64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            return result;
        }



        /// <summary>
        /// Same cascade as the second half of GetDBInstanceGUID through the 64-bit views only, but
        /// it expects a different InstallLocation, so an entry that matches one method never
        /// matches the other.
        /// </summary>
        public static List<string> GetDBInstanceGUID2()
        {
            List<string> result = new List<string>();
            string product = @"SQLExpress";
            string registrykeyname = @"Software\Microsoft\SQL Server";
            RegistryKey CUkey64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            RegistryKey LMkey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, CUkey64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, LMkey64.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, LMkey64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            return result;

        }




        /// <summary>
        /// Same as the first three lookups of GetDBInstanceGUID, using the process's default
        /// registry views only.
        /// </summary>
        public static List<string> GetDBInstanceGUID32Bits()
        {
           
            List<string> result = new List<string>();
            string registrykeyname = @"Software\Microsoft\Microsoft SQL Server";
            string product = @"TelerikBI";

            result= result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result= result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            result = result.Count == 0 ? GetGUID2(product, registrykeyname, Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) : result;

            return result;

        }

        /// <summary>
        /// Opens each subkey and returns the first name whose DisplayName matches exactly
        /// (case-sensitive); a null key or no match gives an empty string. Every DisplayName seen
        /// is written to the console during the scan.
        /// </summary>
        private static string GetGUID(string productToSearchFor, RegistryKey registryKey)
        {

            if (registryKey != null)
            {
                var productKeys = registryKey.GetSubKeyNames();
                foreach (var productKey in productKeys)
                {
                    // OpenSubKey returns null for a subkey that no longer exists, so such entries
                    // are skipped.
                    using (var currentProductKey = registryKey.OpenSubKey(productKey))
                    {
                        if (currentProductKey != null)
                        {
                            if (currentProductKey.GetValue(@"DisplayName") != null)
                            {
                                Console.WriteLine(currentProductKey.GetValue(@"DisplayName").ToString());
                                if (currentProductKey.GetValue(@"DisplayName").ToString() == productToSearchFor) { return productKey.ToString(); }



                            }

                        }

                    }


                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Unlike GetGUID, collects every subkey name whose DisplayName equals productToSearchFor
        /// and whose InstallLocation equals propertyToSearchFor, both compared exactly, and skips
        /// entries lacking either value. An empty list, never null, means no match, which the
        /// callers' Count == 0 checks rely on.
        /// </summary>
        private static List<string> GetGUID2(string productToSearchFor, string propertyToSearchFor, RegistryKey registryKey)
        {
            List<string> result = new List<string>();

            if (registryKey != null)
            {
                var productKeys = registryKey.GetSubKeyNames();
                foreach (var productKey in productKeys)
                {
                    using (var currentProductKey = registryKey.OpenSubKey(productKey))
                    {
                        if (currentProductKey != null)
                        {
                            object registryValue = currentProductKey.GetValue(@"DisplayName");
                            object registryValue2 = currentProductKey.GetValue(@"InstallLocation");
                            if ((registryValue != null) && (registryValue2 != null))
                            {
                                Console.WriteLine(currentProductKey.GetValue(@"DisplayName").ToString());
                                if (currentProductKey.GetValue(@"DisplayName").ToString() == productToSearchFor)
                                {
                                    if (currentProductKey.GetValue(@"InstallLocation").ToString() == propertyToSearchFor)
                                    {
                                        result.Add(productKey.ToString());
                                    }
                                }



                            }

                        }

                    }


                }
            }


            return result;
        }




    }
}
