/*
 * Finds a controller for the current system on the local network and stores its address.
 * ConnectToACKMServerAsync pauses the connection status timer, stops notifications and opens the
 * ScanNetwork progress view, then resumes both in its finally block.
 * SearchControllerInAllNetworkAsync first probes addresses from the ARP table. If none answers, it
 * pings the whole range of each active IPv4 interface, rereads the ARP table and probes again,
 * stopping at the first address whose status call succeeds. On success the address is saved as a
 * parameter and on the controller record, and a dialog reports whether a controller was found.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Remote;
using ElvoTor.Parameters.Remote;
using ElvoTor.Parameters.Users;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Remote;
using ElvoTor.Views.Controller;
using ElvoTor.Views.Remote;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Returns true once the progress view has been opened, and false only when a
        /// TargetInvocationException is caught. Any other exception type leaves the method, though
        /// the finally block still resumes the timer and restarts notifications.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ConnectToACKMServerAsync()
        {
            try
            {
                // The connection status timer and notifications are stopped while the network is
                // scanned. They are restarted once the progress view returns or fails.
                MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());

                ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Stop();

                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

                LogManager.LogRemote("Searching controllers in network");

                // The view is tied to ViewProgressTaskIDs.ScanNetwork, the same ID the search
                // method uses for its text, progress, cancel checks and closing, so changing it in
                // one place breaks the link to the other.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.ScanNetwork, LanguageManager["Action"], true, LanguageManager["SearchingControllersInNetwork"],
                                      (() => {
                                      }), true);

                return true;
            }
            catch (System.Reflection.TargetInvocationException exception)
            {
                // The wrapped exception, not the wrapper, is logged and chooses the message: a
                // CustomException shows its own user text, a cancellation shows an information
                // box, and anything else shows the generic search error.
                LogManager.LogException(exception.InnerException);

                if ((exception.InnerException as ElvoTor.Utils.Exceptions.CustomException) != null)
                {
                    MessageDialogManager.ShowError(((ElvoTor.Utils.Exceptions.CustomException)exception.InnerException).ToUserText());
                }
                else if ((exception.InnerException as System.OperationCanceledException) != null)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["OperationCanceled"]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager["SearchingControllersInNetworkError"]);
                }

                // The timer and notifications are resumed in the finally block below.
                return false;
            }
            finally
            {
                // Runs on every exit path, including the success return, so the timer pause and
                // notification stop from the start of the try never outlive this call.
                MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());

                ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Start();
            }
        }

        /// <summary>
        /// Returns true when the search ran to the end, whether or not a controller was found, and
        /// false when an exception was caught; the progress view is closed on both paths.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SearchControllerInAllNetworkAsync()
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();

            // The controller record of the current system is fetched once and updated in place
            // when an address answers.
            Controller controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            List<System.Net.NetworkInformation.UnicastIPAddressInformation> unicastIPAddressInformationList = [];
            bool findController = false;

            // Matches a dotted quad anywhere in a line; it only picks ARP output lines that
            // contain an IPv4 address and does not check that each part is at most 255.
            string pattern = @"(?:\d{1,3}\.){3}\d{1,3}";
            Regex re = new(pattern);

            try
            {
                List<(string, string)> tuples = [];

                // Runs arp -a without a window and reads all of its output before waiting for
                // exit, so a full output pipe cannot stall the child process.
                using (System.Diagnostics.Process process = new System.Diagnostics.Process()
                       {
                           StartInfo = new System.Diagnostics.ProcessStartInfo
                           {
                               FileName = "arp",
                               Arguments = "-a",
                               UseShellExecute = false,
                               RedirectStandardOutput = true,
                               CreateNoWindow = true
                           }
                       })
                {
                    process.Start();

                    string result = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();

                    foreach (string line in result.Split('\n'))
                    {
                        if (re.Match(line).Success)
                        {
                            // Splitting with null separators splits on any whitespace, so ipArp[0]
                            // is the first column, taken as the IP, and ipArp[1] the second, taken
                            // as the MAC.
                            string[] ipArp = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

                            // An entry is kept when column 1 passes the MAC check or contains a
                            // hyphen. For example, 00-1A-2B-3C-4D-5E and ff-ff-ff-ff-ff-ff are
                            // both kept because they contain hyphens, while 01:00:5e:00:00:16 is
                            // skipped. A line whose second column is an IPv4 address has no hyphen
                            // and fails the check, so it is skipped too.
                            if (!CheckIsDynamicMacAddress(ipArp[1]))
                            {
                                if (!ipArp[1].Contains("-"))
                                {
                                    continue;
                                }
                            }

                            tuples.Add((ipArp[0], ipArp[1]));
                        }
                    }
                }

                // The count logged is of candidate ARP entries, before any of them has been
                // probed.
                LogManager.LogRemote("".ToString() + tuples.Count() + " controllers found");

                progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["AccessingToTheController"], 0, tuples.Count(), 0);

                // Tries the candidates in ARP output order and stops at the first whose status
                // call reports OK; the progress bar shows the index being tried out of the
                // candidate count.
                for (int i = 0; i < tuples.Count(); i++)
                {
                    // Checked before each probe, so a cancel request takes effect between
                    // addresses; any exception it raises goes to the general catch below, which
                    // closes the view and returns false.
                    progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);

                    progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, tuples.Count(), i);

                    (string, string) tuple = tuples[i];

                    // Each probe points RestCaller.URLBase at the candidate on port 51147 before
                    // the status call; after a success the loop breaks, leaving URLBase at the
                    // found address.
                    RestCaller.URLBase = "http://" + tuple.Item1 + ":51147";

                    if ((await controllersService.GetControllerStatusAsync()).IsOK())
                    {
                        // The found address is stored both as a connection parameter and on the
                        // controller record, which is marked to use a custom IP.
                        ParameterManager.AddParameter(new ControllerConnectionInformationParameter(tuple.Item1, true));

                        controller.UseCustomIP = true;
                        controller.IPAddress = tuple.Item1;
                        controllersService.UpdateController(controller);

                        findController = true;

                        break;
                    }
                }

                // Collects the IPv4 addresses of interfaces that are up and not loopback; IPv6
                // addresses are not scanned.
                foreach (System.Net.NetworkInformation.NetworkInterface allNetworkInterfaces in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicastAddress in allNetworkInterfaces.GetIPProperties().UnicastAddresses)
                    {
                        if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && IsNetworkInterfaceActive(unicastAddress.Address))
                        {
                            unicastIPAddressInformationList.Add(unicastAddress);
                        }
                    }
                }

                // If the ARP stage already found the controller, this loop is skipped. Otherwise
                // each collected address is scanned in turn, and the loop ends after the first
                // success.
                for (int j = 0; j < unicastIPAddressInformationList.Count && !findController; j++)
                {
                    progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);

                    NetworkUtils networkUtils = new();

                    // The range comes from the interface address and its IPv4 mask; index 0 is the
                    // first and index 1 the last value probed below.
                    uint[] ipUintRange = networkUtils.GetIpUintRange(unicastIPAddressInformationList[j].Address.ToString(), unicastIPAddressInformationList[j].IPv4Mask.ToString(), true);

                    // minIP is one below the first probed value and is only shown in the progress
                    // text and the log.
                    string minIP = networkUtils.ToIPAddress(ipUintRange[0] - 1).ToString();

                    // The span is end minus start, so it is one less than the number of addresses
                    // probed. For a range 10..20 it gives 10 while 11 addresses are tried. It is
                    // used as the progress total and is passed to every PingAddressAsync.
                    int addressSpan = (int)(ipUintRange[1] - ipUintRange[0]);

                    progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ScanNetwork, true, useIndeterministicProgressBar: true);

                    progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["SearchingControllersInNetwork"] + " - " + minIP, 0, addressSpan, 0);

                    LogManager.LogRemote("Searching controllers from " + minIP);

                    List<System.Threading.Tasks.Task> tasks = [];

                    // Every address in the inclusive range gets one PingAddressAsync task with its
                    // zero-based offset. All tasks are started before any is awaited, so the pings
                    // run at the same time. For a range 10..20 the offsets run 0..10.
                    for (uint i = ipUintRange[0]; i <= ipUintRange[1]; ++i)
                    {
                        string ipAddr = networkUtils.ToIPAddress(i).ToString();

                        tasks.Add(PingAddressAsync(addressSpan, (int)(i - ipUintRange[0]), ipAddr));
                    }

                    await System.Threading.Tasks.Task.WhenAll(tasks);

                    // Blocks the current thread for ten seconds after all pings have completed,
                    // before the ARP table is read again.
                    System.Threading.Thread.Sleep(10000);

                    // The candidate list is rebuilt from scratch, so entries already probed in the
                    // first stage are tried again if they are still in the table.
                    tuples = new List<(string, string)>();

                    using (System.Diagnostics.Process process = new System.Diagnostics.Process()
                    {
                        StartInfo = new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = "arp",
                            Arguments = "-a",
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        }
                    })
                    {
                        process.Start();

                        string result = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();

                        foreach (string line in result.Split('\n'))
                        {
                            if (re.Match(line).Success)
                            {
                                string[] ipArp = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

                                if (!CheckIsDynamicMacAddress(ipArp[1]))
                                {
                                    if (!ipArp[1].Contains("-"))
                                    {
                                        continue;
                                    }
                                }

                                tuples.Add((ipArp[0], ipArp[1]));
                            }
                        }
                    }

                    LogManager.LogRemote("" + tuples.Count() + " controllers found");

                    progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ScanNetwork, LanguageManager["AccessingToTheController"], 0, tuples.Count(), 0);

                    // Same probe as the first stage; on success findController stops both this
                    // loop and the interface loop.
                    for (int i = 0; i < tuples.Count(); i++)
                    {
                        progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);

                        progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, tuples.Count(), i);

                        (string, string) tuple = tuples[i];

                        RestCaller.URLBase = "http://" + tuple.Item1 + ":51147";

                        if ((await controllersService.GetControllerStatusAsync()).IsOK())
                        {
                            ParameterManager.AddParameter(new ControllerConnectionInformationParameter(tuple.Item1, true));

                            controller.UseCustomIP = true;
                            controller.IPAddress = tuple.Item1;
                            controllersService.UpdateController(controller);

                            findController = true;

                            break;
                        }
                    }

                    if (findController)
                    {
                        break;
                    }
                }

                // The result dialog is shown before the progress view is closed.
                if (findController)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["ControllerFoundInNetwork"]);
                }
                else
                {
                    MessageDialogManager.ShowInformation(LanguageManager["CouldNotFindControllerInNetwor"]);
                }

                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);

                return true;
            }
            catch (OutOfMemoryException exception)
            {
                // No dialog is shown on failure; the exception is only logged and the progress
                // view closed.
                LogManager.LogException(exception);
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);
                return false;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);
                return false;
            }
        }

        /// <summary>
        /// True for a MAC address of six hex pairs whose multicast bit is clear; broadcast and
        /// multicast entries are the static ones of the ARP table.
        /// </summary>
        private bool CheckIsDynamicMacAddress(string macAddress)
        {
            // Accepts hyphen or colon separators in any mix, and the low bit of the first byte
            // decides. 00-1A-2B-3C-4D-5E gives 0x00 and is true, 01-00-5E-00-00-16 gives 0x01 and
            // is false, and FF-FF-FF-FF-FF-FF is false.
            Match match = Regex.Match(macAddress, "^([0-9A-Fa-f]{2})([-:][0-9A-Fa-f]{2}){5}$");

            return match.Success && (Convert.ToByte(match.Groups[1].Value, 16) & 1) == 0;
        }

        /// <summary>
        /// True when the address belongs to an interface that is up and is no loopback.
        /// </summary>
        private bool IsNetworkInterfaceActive(IPAddress address)
        {
            // Enumerates all interfaces again on each call, and one matching interface is enough;
            // an address held only by a down or loopback interface gives false.
            return NetworkInterface.GetAllNetworkInterfaces().Any(networkInterface =>
                networkInterface.OperationalStatus == OperationalStatus.Up &&
                networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                networkInterface.GetIPProperties().UnicastAddresses.Any(unicastAddress => unicastAddress.Address.Equals(address)));
        }
    }
}
