/*
 * Holds the saved settings for cylindrical gear FE runs: the path of an external solver executable
 * and a working folder, both kept in XmlData fields. Default fetches the current instance through
 * SharedSettingsStore. Reading AnsysExecutableLocation can overwrite the stored path with one
 * found by GetInstalledAnsysPath. Reading FEWorkingDirectory falls back to a folder under TBO.XT
 * when the setting is empty, and creates the folder if it is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CALLEMEX.Utility;

namespace CALLEMEX.MastaAPI.GearAnalyses.Calculations_FE
{
    
	[Description("Cylindrical Gear FE Settings")]
    public sealed class CylindricalGearFESettings : CALLEMEXSharedSettings
	{
        [CALLEMEX.Utility.FileIO.XmlData("AnsysExecutableLocation")]
        string m_AnsysExecutableLocation = @"C:\Program Files\Ansys Inc\v110\ANSYS\bin\intel\ansys110.exe";
        [CALLEMEX.Utility.FileIO.XmlData("FEWorkingDirectory")]
        string m_FEWorkingDirectory = "";

        public CylindricalGearFESettings()
		{
		}

		public CylindricalGearFESettings(CylindricalGearFESettings originalSettings)
			: base(originalSettings)
		{
		}

        public static CylindricalGearFESettings Default
		{
			get
			{
				return SharedSettingsStore.Current.Get<CylindricalGearFESettings>();
			}
		}

		protected override string fileName
		{
            get { return "CylindricalGearFESettings"; }
		}

		/// <summary>
		/// The folders searched for an ANSYS installation.
		/// </summary>
		private static IEnumerable<System.Environment.SpecialFolder> pathsToTry
		{
			get
			{
				yield return System.Environment.SpecialFolder.ProgramFiles;
				yield return System.Environment.SpecialFolder.ProgramFilesX86;
			}
		}

		public static string GetInstalledAnsysPath()
		{
			// Program Files is tried before Program Files (x86), so a match under the first folder
			// wins.
			foreach (var subFolder in pathsToTry)
			{
				string path = System.Environment.GetFolderPath(subFolder);
				if (!string.IsNullOrEmpty(path))
				{
					string ansysFolder = Path.Combine(path, "ANSYS Inc");
					if (Directory.Exists(ansysFolder))
					{
						// Subfolders matching "v???" (a v plus exactly three characters) are
						// sorted, and the last one is used.
						string maxVersion = Directory.EnumerateDirectories(ansysFolder, "v???").ToSortedList(null).Last();
						// The shortened folder name becomes the suffix of the executable name
						// built below.
						string ansys = maxVersion.ShortenString(3);

						string binFolder = Path.Combine(maxVersion, "ANSYS", "bin");
						// The intel folder is checked before winx64, and the first existing
						// executable is returned.
						foreach (string architecture in new string[] { "intel", "winx64" })
						{
							string ansysExe = Path.Combine(binFolder, architecture, "ansys" + ansys + ".exe");
							if (File.Exists(ansysExe))
							{
								return ansysExe;
							}
						}
					}
				}
			}

			return null;
		}

        public string AnsysExecutableLocation
		{
			get
			{
                // If the stored file is missing, the getter replaces the field with a discovered
                // path. If nothing is found, the stored value is kept, so the result may still
                // point to a missing file.
                if (!File.Exists(m_AnsysExecutableLocation))
				{
					string ansysPath = GetInstalledAnsysPath();
                    if(ansysPath != null)
					{
                        m_AnsysExecutableLocation = ansysPath;
					}
				}
                return m_AnsysExecutableLocation;
			}
			set
			{
                m_AnsysExecutableLocation = value;                        
			}
		}

		public string FEWorkingDirectory
		{
			get
			{
				string returnVal;
                // An empty setting means use the default folder under TBO.XT.
                if(m_FEWorkingDirectory == "")
				{
					returnVal = Path.Combine(TBO.XT, "FE-Masta");
				}
				else
				{
                    returnVal = m_FEWorkingDirectory;
				}

				// Every read may touch the file system, because CreateDirectory also builds any
				// missing parent folders.
				if (!Directory.Exists(returnVal))
				{
					Directory.CreateDirectory(returnVal);
				}

				return returnVal;
			}
			set
			{
                m_FEWorkingDirectory = value;
			}
		}


		public override UpdateRequirements DefaultUpdateRequirement
		{
			get
			{
				return UpdateRequirements.None;
			}
		}

	}
}
