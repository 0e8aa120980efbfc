/*
 * Looks up a process's parent id and executable path with WMI queries on Win32_Process, filtering
 * by the given id and taking the first result.
 */
using System.Management;
using System.Linq;
using System.Collections.Generic;

namespace Ixmetia.DTMKit.Helper
{
    public class ProcessHelper
    {
        /// <summary>
        /// When no process matches, FirstOrDefault gives null and the indexer access below throws,
        /// while GetProcessExecutable returns null in that case.
        /// </summary>
        public static int GetParentProcess (int processId)
        {
            string query = "SELECT ParentProcessId FROM Win32_Process "
                           + string.Format("WHERE ProcessId = {0}", processId);

            ManagementObject managementObject = GetWmiQueryResults(query).FirstOrDefault();

            return int.Parse(managementObject["ParentProcessId"].ToString());
        }

        public static string GetProcessExecutable(int processId)
        {
            string query = "SELECT ExecutablePath FROM Win32_Process "
                           + string.Format("WHERE ProcessId = {0}", processId);

            ManagementObject managementObject = GetWmiQueryResults(query).FirstOrDefault();

            return managementObject?["ExecutablePath"]?.ToString();
        }

        private static IEnumerable<ManagementObject> GetWmiQueryResults(string query)
        {
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query))
            {
                return managementObjectSearcher.Get().Cast<ManagementObject>();
            }
        }
    }
}
