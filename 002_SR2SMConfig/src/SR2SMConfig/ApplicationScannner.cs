/*
 * Reads the application IDs recorded on earlier runs from a text file and asks the profile COM
 * object for the current IDs. It returns the display names of IDs not yet recorded, then rewrites
 * the file with the old and new IDs together, so a later call skips them.
 */
using SonicMapperProfileCOMDllLib;
using System;
using System.Collections.Generic;
using System.IO;

namespace PellaRen
{
    /// <summary>
    /// Finds the applications of the SonicMapper profiles that no earlier launch has seen.
    /// </summary>
    public static class ApplicationScannner
    {
        static readonly string s_knownApplicationsFilePath = Path.Combine(ThemeLoader.tempFolderPath, "KnownApplications.txt");

        /// <returns>the names of the new applications</returns>
        public static List<string> Scan(SonicMapperApplicationProfileCOM appProfileCOM, IntPtr pGfxClient)
        {
            HashSet<string> knownIds = new HashSet<string>();
            if (File.Exists(s_knownApplicationsFilePath))
                knownIds.UnionWith(File.ReadAllLines(s_knownApplicationsFilePath));

            Array pArray;
            appProfileCOM.GetApplicationIDs(out pArray);

            List<string> newApplications = new List<string>();
            foreach (string id in pArray)
            {
                // HashSet.Add returns false for an ID already known or repeated in the array, so
                // such an ID never adds a second entry.
                if (knownIds.Add(id))
                    newApplications.Add(new ApplicationInfo(NSControlStore._nsCtrl, id, pGfxClient).ToString());
            }

            Directory.CreateDirectory(ThemeLoader.tempFolderPath);
            File.WriteAllLines(s_knownApplicationsFilePath, knownIds);
            return newApplications;
        }
    }
}
