/*
 * Parses version strings into numeric fields and orders versions by those fields. The constructor
 * tries the n-version format first and then the legacy one. If neither pattern matches, every
 * number stays 0 and the strings stay empty.
 */
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;

public class lanroLia_Version : IComparer<lanroLia_Version> {

	public const string Application_Version = "1.6.0-1780";

	// standard version
	// n-version format
	// http://semver.org/spec/v1.0.0.html
	public int major;
	public int minor;
	public int revision;
	public int build;

	// use with care
	public string patch = string.Empty;

	// standard version string
	public string display = string.Empty;

	public string version = string.Empty;

	// n-version format
	// display - major.minor.revision[patch]-build
	public static string VERSION_REGEX = @"(([0-9]+)\.([0-9]+)\.([0-9]+)([^\.][0-9]+)?)" + @"-((?!\.)[0-9]+$)";

	// legacy format
	public static string VERSION_REGEX_LEGACY = @"([0-9]+)\.([0-9]+)\.([0-9]+)((\.|-wip)([0-9]+))?"; // 1.0.0a or 1.0.0.1 or 1.0.0-wip12


	public lanroLia_Version (string version) {
		Match match = Regex.Match (version, VERSION_REGEX);
		// n-version format
		if (match.Success) {
			this.version = version;
			display = getValueIfExisting (match, 1);

			// TryParse writes 0 when a group is empty, so missing parts read as zero.
			Int32.TryParse (getValueIfExisting (match, 2), out major);
			Int32.TryParse (getValueIfExisting (match, 3), out minor);
			Int32.TryParse (getValueIfExisting (match, 4), out revision);
			string patch = getValueIfExisting (match, 5);
			Int32.TryParse (getValueIfExisting (match, 6), out build);


			// legacy
		} else {
			match = Regex.Match (version, VERSION_REGEX_LEGACY);
			if (match.Success) {
				this.version = version;
				display = version;

				Int32.TryParse (getValueIfExisting (match, 1), out major);
				Int32.TryParse (getValueIfExisting (match, 2), out minor);
				Int32.TryParse (getValueIfExisting (match, 3), out build);
				Int32.TryParse (getValueIfExisting (match, 6), out revision);
			}
		}
	}

	public string getString(){
		// For an n-version input without a patch, this rebuilds the original text, such as
		// 1.6.0-1780.
		return ""+major+"."+minor+"."+revision+patch+"-"+build;
	}

	public string getStringShort(){
		return ""+major+"."+minor+"."+revision;
	}

	private string getValueIfExisting (Match m, int group) {
		if (m.Groups.Count >= group && m.Groups [group].Captures.Count > 0) {
			return m.Groups [group].Captures [0].Value;
		}
		return string.Empty;
	}

	/// <summary>
	/// This returns -1 when A has the higher build, so sorting with it puts the newest build first.
	/// </summary>
	public static int compareVersionBuildNr (string versionA, string versionB) {
		lanroLia_Version _usA = new lanroLia_Version (versionA);
		lanroLia_Version _usB = new lanroLia_Version (versionB);
		if (_usA.build == _usB.build)
			return 0;
		return (_usA.build > _usB.build ? -1 : 1);
	}

	/// <summary>
	/// This uses the same sign convention, with the higher version negative. Major, minor and
	/// revision decide only when the build numbers differ.
	/// </summary>
	public static int compareVersion (string versionA, string versionB) {
		lanroLia_Version _usA = new lanroLia_Version (versionA);
		lanroLia_Version _usB = new lanroLia_Version (versionB);
		if (_usA.build == _usB.build)
			return 0;
		if (_usA.major != _usB.major)
			return (_usA.major > _usB.major ? -1 : 1);
		if (_usA.minor != _usB.minor)
			return (_usA.minor > _usB.minor ? -1 : 1);
		if (_usA.revision != _usB.revision)
			return (_usA.revision > _usB.revision ? -1 : 1);

		return (_usA.build > _usB.build ? -1 : 1);
	}
	#region IComparer implementation
	/// <summary>
	/// Unlike the static helpers, this uses CompareTo and so sorts in ascending order.
	/// </summary>
	public int Compare (lanroLia_Version va, lanroLia_Version vb) {
		if (va.build == vb.build)
			return va.build.CompareTo (vb.build);
		if (va.major != vb.major)
			return va.major.CompareTo (vb.major);
		if (va.minor != vb.minor)
			return va.minor.CompareTo (vb.minor);

		return va.revision.CompareTo (vb.revision);
	}
	#endregion
}
